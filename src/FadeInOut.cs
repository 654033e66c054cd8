/*
 * Pulses the alpha of the object's CanvasRenderer, or else its SpriteRenderer. Alpha rises over
 * the first 40% of duration, holds until 60%, falls over the last 40%, then is set to zero. If
 * repeat is set, the cycle then restarts.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeInOut : MonoBehaviour
{
	public float duration = 1.0f;
	public float alpha;
	public int count;
	public bool repeat = true;
	private float time;

	// Start is called before the first frame update
	void Start()
	{
		SetAlpha(alpha);
	}

	// Update is called once per frame
	void Update()
	{
		if (!repeat && time >= duration)
			return;

		time += Time.deltaTime;
		if (time < duration * 0.4f)
		{
			// The rate is 1/(0.4*duration) per second, so with duration 1 and alpha starting at 0
			// the alpha reaches about 1 at 0.4 s.
			alpha += Time.deltaTime / (duration * 0.4f);
		}
		else if (time >= duration * 0.6f)
		{
			if (time < duration)
			{
				alpha -= Time.deltaTime / (duration * 0.4f);
			}
			else
			{
				if (repeat)
					time = 0.0f;

				alpha = 0.0f;
			}
		}

		SetAlpha(alpha);
	}

	void SetAlpha(float rate)
	{
		var canvas = GetComponent<CanvasRenderer>();
		if (canvas)
		{
			canvas.SetAlpha(rate);
			return;
		}

		var spr = GetComponent<SpriteRenderer>();
		if (spr)
		{
			var color = spr.color;
			spr.color = new Color(color.r, color.g, color.b, rate);
		}
	}
}
