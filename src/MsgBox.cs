/*
 * Popup dialog that sets its message, title or button labels, registers itself with GameInfo's
 * popup list and pops its box with a scale tween. Closing removes it from that list, plays the
 * same pulse and deactivates it. OnYes runs its action after the close animation, while OnNo runs
 * its action before closing.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameInfo;

public class MsgBox : MonoBehaviour
{
	public Text text;
	public Text textTitle;
	public Image box;

	public Text textYes;
	public Text textNo;

	protected System.Action onYes;
	protected System.Action onNo;

	public void Show()
	{
		// The pop animation plays only when the box was hidden, so calling Show on an open box
		// just refreshes its contents.
		var wasActive = isActiveAndEnabled;
		gameObject.SetActive(true);
		GameInfo.Instance.AddPopup(this);

		if (!wasActive)
		{
			ShowAnimation();
		}
	}

	public virtual void ShowAnimation()
	{
		if (box)
		{
			var seq = DOTween.Sequence();
			seq.Append(box.rectTransform.DOScale(1.1f, 0.1f));
			seq.Append(box.rectTransform.DOScale(1.0f, 0.1f));
		}
	}

	/// <summary>
	/// Both branches deactivate the object before invoking callback; with a box, this happens after
	/// the 0.2 s pulse.
	/// </summary>
	public virtual void CloseAnimation(System.Action callback)
	{
		if (box)
		{
			var seq = DOTween.Sequence();
			seq.Append(box.rectTransform.DOScale(1.1f, 0.1f));
			seq.Append(box.rectTransform.DOScale(1.0f, 0.1f));
			seq.AppendCallback(() =>
			{
				gameObject.SetActive(false);
				if (callback != null)
				{
					callback.Invoke();
				}
			});
		}
		else
		{
			gameObject.SetActive(false);
			if (callback != null)
			{
				callback.Invoke();
			}
		}
	}

	public void Show(string msg, System.Action yes = null, System.Action no = null)
	{
		if (text)
		{
			text.text = msg;
		}

		onYes = yes;
		onNo = no;

		Show();
	}

	public void Show(string title, string msg, System.Action yes, System.Action no)
	{
		if (textTitle)
		{
			textTitle.text = title;
		}

		if (text)
		{
			text.text = msg;
		}

		onYes = yes;
		onNo = no;

		Show();
	}

	public void Show(string msg, int fSize, string tYes, string tNo, System.Action yes, System.Action no = null)
	{
		if (text)
		{
			text.text = msg;
			if (fSize > 0)
				text.fontSize = fSize;
		}

		// An empty label keeps the current button text; tYes and tNo are read for Length, so
		// neither may be null.
		if (textYes != null && tYes.Length > 0)
		{
			textYes.text = tYes;
		}

		if (textNo != null && tNo.Length > 0)
		{
			textNo.text = tNo;
		}

		onYes = yes;
		onNo = no;

		Show();
	}

	/// <summary>
	/// Replaces only the yes action; onNo keeps whatever the last Show set.
	/// </summary>
	public void SetCallback(System.Action callback)
	{
		onYes = callback;
	}

	public void OnYes()
	{
		SoundFx.Instance.PlayClick();
		OnClose(()=>
		{
			// The action is cleared after it runs, so it fires at most once per Show.
			if (onYes != null)
			{
				onYes();
				onYes = null;
			}
		});
	}

	public void OnNo()
	{
		SoundFx.Instance.PlayClick();
		// Unlike OnYes, the no action runs immediately, before the close animation starts.
		if (onNo != null)
		{
			onNo();
			onNo = null;
		}

		OnClose(null);
	}

	public void OnClose(System.Action callback)
	{
		GameInfo.Instance.popupList.Remove(this);
		CloseAnimation(callback);
	}
}
