// Stand-in for UnityEngine.UI: Graphic, Image, Text, Selectable, Button and ScrollRect, as plain data the code reads back.
using System.Collections;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : MonoBehaviour
	{
		Color graphicColor = Color.white;
		Coroutine fade;

		public virtual Color color { get { return graphicColor; } set { graphicColor = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

		// Moves the CanvasRenderer's alpha to `alpha` over `duration` seconds (at once when inactive or duration is 0).
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			if (fade != null) StopCoroutine(fade);
			fade = null;
			if (duration <= 0f || !isActiveAndEnabled) { canvasRenderer.SetAlpha(alpha); return; }
			fade = StartCoroutine(Fade(alpha, duration, ignoreTimeScale));
		}

		IEnumerator Fade(float alpha, float duration, bool ignoreTimeScale)
		{
			float from = canvasRenderer.GetAlpha(), t = 0f;
			while (t < duration)
			{
				yield return null;
				t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				canvasRenderer.SetAlpha(Mathf.Lerp(from, alpha, t / duration));
			}
		}
	}

	public class Image : Graphic
	{
		float fill = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		// Half an em per character.
		public float preferredWidth { get { return (text ?? "").Length * fontSize * 0.5f; } }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	/// <summary>
	/// This Button has no onClick event or click handling, unlike Unity's, which invokes onClick
	/// when pressed.
	/// </summary>
	public class Button : Selectable { }

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		/// <summary>
		/// The value is only stored here. Setting it on Unity's ScrollRect moves the content.
		/// </summary>
		public float verticalNormalizedPosition { get; set; } = 1f;
	}
}
