using UnityEngine;
using UnityEngine.UI;

public class ActionRadial : MonoBehaviour
{
	public float duration = 1.0f;
	private float time;
	private float rate = 1.0f;
	private bool fire;
	public Image image;

	private System.Action callback;
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (fire)
		{
			time += Time.deltaTime;
			// Fill runs from 1 down to 0 over duration seconds; with duration 2 it is 0.75 after
			// 0.5 s.
			rate = 1.0f - (time / duration);
			image.fillAmount = rate;
			if (rate <= 0.0f)
			{
				fire = false;
				// Deactivated before the callback runs, so the callback sees the object already
				// hidden.
				gameObject.SetActive(false);
				if (callback != null)
				{
					callback.Invoke();
				}
			}
		}
	}

	public void Begin(System.Action cb = null)
	{
		fire = true;
		time = 0.0f;
		rate = 1.0f;
		image.fillAmount = rate;
		callback = cb;
	}
}
