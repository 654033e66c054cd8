using UnityEngine;
using UnityEngine.UI;

public class FadeOut : MonoBehaviour
{
	public float duration = 1.0f;
	public float alpha = 1.0f;
	public int count;
	public bool repeat = true;
	private float time;
	private float startAlpha;

	// Start is called before the first frame update
	void Start()
	{
		startAlpha = alpha;
		SetAlpha(alpha);
	}

	// Update is called once per frame
	void Update()
	{
		// With repeat off, alpha stays at 0 once duration has passed.
		if (!repeat && time >= duration)
			return;

		time += Time.deltaTime;
		if (time < duration)
		{
			// Drops by 1 per duration, so a start alpha of 1 reaches 0 as the cycle ends.
			alpha -= Time.deltaTime / duration;
		}
		else
		{
			if (repeat)
				time = 0.0f;

			// A repeating fade starts its next cycle from the start alpha.
			alpha = repeat ? startAlpha : 0.0f;
		}

		SetAlpha(alpha);
	}

	void SetAlpha(float rate)
	{
		var canvasRenderer = GetComponent<CanvasRenderer>();
		canvasRenderer.SetAlpha(rate);
	}
}
