using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Full-screen black image. It rests black and hidden, so activating the object alone blacks out
/// the screen, as the managers do before returning to main.
/// </summary>
public class UIFade : MonoBehaviour
{
	public Image image;

	// Black at once.
	public void Show()
	{
		SetAlpha(1.0f);
		gameObject.SetActive(true);
	}

	// From black to clear over the given seconds; then hides and rests black again.
	public void In(float seconds)
	{
		Show();

		var seq = DOTween.Sequence();
		seq.Append(image.DOFade(0.0f, seconds));
		seq.AppendCallback(() => {
			gameObject.SetActive(false);
			SetAlpha(1.0f);
		});
	}

	// From clear to black over the given seconds; 0 blacks out at once.
	public void Out(float seconds)
	{
		if (seconds <= 0.0f)
		{
			Show();
			return;
		}

		SetAlpha(0.0f);
		gameObject.SetActive(true);
		image.DOFade(1.0f, seconds);
	}

	void SetAlpha(float alpha)
	{
		Color c = image.color;
		c.a = alpha;
		image.color = c;
	}
}
