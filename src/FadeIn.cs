using UnityEngine;
using UnityEngine.UI;

public class FadeIn : MonoBehaviour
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
		if (time < duration)
		{
			// Climbs at a rate that reaches 1 after 40% of duration and keeps rising until the
			// cycle ends, then snaps to 0.
			alpha += Time.deltaTime / (duration * 0.4f);
		}
		else
		{
			if (repeat)
				time = 0.0f;

			alpha = 0.0f;
		}

		SetAlpha(alpha);
	}

	void SetAlpha(float rate)
	{
		var canvasRenderer = GetComponent<CanvasRenderer>();
		canvasRenderer.SetAlpha(rate);
	}
}
