/*
 * Shows floating popups over a world position. Most Show methods activate the popup and put
 * textPoint 50 to 150 pixels above the point's screen projection. They restore its alpha and float
 * it up 50 units over half a second, while a DOTween sequence fades it from 0.25 s and calls back
 * at 0.5 s. The object is then destroyed 1.5 s later unless bDestroy is false. ShowGainWord
 * instead flies a letter into its slot in the in-game word text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FxGainStar : MonoBehaviour
{
	public Text textPoint;
	public Text textPerfect;

	public void Show(int point, Vector3 worldPos, System.Action callback = null , bool bDestroy = true)
	{
		gameObject.SetActive(true);
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		textPoint.transform.localPosition = Vector3.zero;
		// Example: a world point projecting to (400, 300) puts the text at (400, 350).
		textPoint.transform.position = screenPos + new Vector3(0, 50, 0);

		// Alpha is reset because a kept popup ends fully faded by the earlier DOFade.
		Color color = textPoint.color;
		color.a = 1.0f;
		textPoint.color = color;
        textPoint.text = string.Format("+{0}", point);

		// A blendable move adds to other move tweens on the same transform instead of replacing
		// them.
		textPoint.transform.DOBlendableLocalMoveBy(new Vector3(0, 50, 0), 0.5f);

        var seq = DOTween.Sequence();
		seq.AppendInterval(0.25f);
		seq.AppendCallback(() =>
		{
			textPoint.DOFade(0.0f, 0.25f);
		});
		seq.AppendInterval(0.25f);
		seq.AppendCallback(() =>
		{
			if (callback != null)
				callback();
		});

		 // With bDestroy false the popup stays active but faded, and the caller keeps ownership.
		 if (bDestroy)
		{
		Destroy(gameObject, 1.50f);
		}
	}

	/// <summary>
	/// Always destroys the popup after 1.5 s.
	/// </summary>
	public void ShowPoint(int point, Vector3 worldPos, System.Action callback = null)
	{
		Show(point, worldPos, callback, true);
	}

    /// <summary>
    /// Works like Show but also sets textPerfect and fades it with the point text; only textPoint's
    /// alpha is reset beforehand.
    /// </summary>
    public void ShowPerfect(int point, string text, Vector3 worldPos, System.Action callback = null , bool bDestroy = true)
	{
		gameObject.SetActive(true);
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		textPoint.transform.localPosition = Vector3.zero;
		textPoint.transform.position = screenPos + new Vector3(0, 50, 0);

		Color color = textPoint.color;
		color.a = 1.0f;
		textPoint.color = color;
        textPoint.text = string.Format("+{0}", point);

		textPoint.transform.DOBlendableLocalMoveBy(new Vector3(0, 50, 0), 0.5f);
        
		 textPerfect.text = text;
       
		var seq = DOTween.Sequence();
		seq.AppendInterval(0.25f);
		seq.AppendCallback(() =>
		{
			textPoint.DOFade(0.0f, 0.25f);
			textPerfect.DOFade(0.0f, 0.25f);
		});
		seq.AppendInterval(0.25f);
		seq.AppendCallback(() =>
		{
			if (callback != null)
				callback();
		});

		if (bDestroy)
		{
		Destroy(gameObject, 1.50f);
		}
	}

    /// <summary>
    /// Puts the given text in textPoint 100 pixels up; textPerfect is faded but its text is left as
    /// it was.
    /// </summary>
    public void ShowPerfect(string text, Vector3 worldPos, System.Action callback = null , bool bDestroy = true)
	{
		gameObject.SetActive(true);
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		textPoint.transform.localPosition = Vector3.zero;
		textPoint.transform.position = screenPos + new Vector3(0, 100, 0);

		Color color = textPoint.color;
		color.a = 1.0f;
		textPoint.color = color;
        textPoint.text = text;

		textPoint.transform.DOBlendableLocalMoveBy(new Vector3(0, 50, 0), 0.5f);

		var seq = DOTween.Sequence();
		seq.AppendInterval(0.25f);
		seq.AppendCallback(() =>
		{
			textPoint.DOFade(0.0f, 0.25f);
			textPerfect.DOFade(0.0f, 0.25f);
		});
		seq.AppendInterval(0.25f);
		seq.AppendCallback(() =>
		{
			if (callback != null)
				callback();
		});

		if (bDestroy)
		{
		Destroy(gameObject, 1.50f);
		}
	}

	/// <summary>
	/// Half-scale text 150 pixels up, destroyed after 1.5 s whatever the caller wants.
	/// </summary>
	public void ShowPerfectSmall(string text, Vector3 worldPos, System.Action callback = null)
	{
		gameObject.SetActive(true);
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		textPoint.transform.localPosition = Vector3.zero;
		textPoint.transform.localScale = Vector3.one * 0.5f;
		textPoint.transform.position = screenPos + new Vector3(0, 150, 0);

		Color color = textPoint.color;
		color.a = 1.0f;
		textPoint.color = color;
        textPoint.text = text;

		textPoint.transform.DOBlendableLocalMoveBy(new Vector3(0, 50, 0), 0.5f);

		var seq = DOTween.Sequence();
		seq.AppendInterval(0.25f);
		seq.AppendCallback(() =>
		{
			textPoint.DOFade(0.0f, 0.25f);
			textPerfect.DOFade(0.0f, 0.25f);
		});
		seq.AppendInterval(0.25f);
		seq.AppendCallback(() =>
		{
			if (callback != null)
				callback();
		});

		Destroy(gameObject, 1.50f);
	}

    /// <summary>
    /// index is the letter's position in WordManager.neededWord and picks the target slot.
    /// </summary>
    public void ShowGainWord( string character, Vector3 worldPos, int index, System.Action callback = null , bool bDestroy = true)
	{
		gameObject.SetActive(true);
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		textPoint.transform.localPosition = Vector3.zero;
		textPoint.transform.position = screenPos + new Vector3(0, 50, 0);
		// Starting at zero scale lets the first tween pop the letter in.
		textPoint.transform.localScale = Vector3.zero;
		textPoint.fontSize = 105;

		// The slot centre comes from the text's preferred width in screen pixels, split into equal
		// letter widths. Example: 500 px and 5 letters give unit 100; index 2 gives -250 + 50 +
		// 200 = 0 from centre, the middle letter.
		float totalWidth = UI.Instance.ingame.wordText.preferredWidth * UI.Instance.ingame.canvas.scaleFactor;
		Vector3 pos = UI.Instance.ingame.wordText.transform.position;
		pos.x -= totalWidth * 0.5f;
		float unitWidth = totalWidth / WordManager.Instance.neededWord.Length;
		pos.x += unitWidth * 0.5f;
		pos.x += unitWidth * index;

		dcUtil.Log ( string.Format("{0}" , UI.Instance.ingame.wordText.preferredWidth) );

	

		textPoint.text = character;

		var seq = DOTween.Sequence();
		// Steps run in order: pop to 1.1 for 0.2 s, settle for 0.1 s, jump with height 200 for 0.5
		// s, swell to 2 and back for 0.4 s, fade for 0.1 s, then the callback at 1.3 s.
		seq.Append(textPoint.transform.DOScale(1.1f, 0.2f)).Append(textPoint.transform.DOScale(1.0f, 0.1f))
		.AppendCallback(() => {
			Color c;
			// Because this tint is started from a callback, it runs alongside the jump instead of
			// delaying it.
			ColorUtility.TryParseHtmlString("#4D4D4DFF", out c); 
			textPoint.DOColor(c, 0.5f);
		})
		.Append(textPoint.transform.DOJump(pos, 200, 1, 0.5f, false)).Append(textPoint.transform.DOScale(2.0f, 0.2f)).Append(textPoint.transform.DOScale(1.0f, 0.2f))
		.Append(textPoint.DOFade(0.0f, 0.1f))
		.AppendCallback(() =>
		{
			if (callback != null)
				callback();

			if (bDestroy)
			{
				// Destruction waits for the full sequence plus 0.5 s.
				Destroy(gameObject, 0.5f);
			}
		});
	}
}
