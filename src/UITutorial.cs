/*
 * Slides a tutorial panel down into view and, on confirmation, back up before starting the in-game
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITutorial : MonoBehaviour
{
	public Image panel;

	/// <summary>
	/// Guards OnOk so that repeated taps start the slide-out and Begin only once; nothing here
	/// resets it.
	/// </summary>
	bool bOK = false;

	public void Show()
	{
		this.gameObject.SetActive (true);
		dcUtil.PlaySound (SoundFx.Instance.startSwipe);
		panel.transform.Translate ( 0.0f, 1136.0f, 0.0f, Space.Self );

		var seq = DOTween.Sequence ();
		seq.Append (panel.transform.DOLocalMoveY ( -10.0f, 0.5f ) );
		seq.Append (panel.transform.DOLocalMoveY ( 0.0f, 0.1f ) );
	}

	public void OnOk()
	{
		if (bOK)
			return;

		bOK = true;
		dcUtil.PlaySound (SoundFx.Instance.startSwipe);

		var seq = DOTween.Sequence ();
		seq.Append (panel.transform.DOLocalMoveY ( 1136.0f, 0.5f ) );
		seq.AppendCallback(() => {
			this.gameObject.SetActive(false);
			GameController.Instance.gamestateInGame.Begin();
		});
	}
}
