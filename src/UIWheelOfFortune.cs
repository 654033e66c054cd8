/*
 * Coin reward wheel. Show writes the coin values into the labels and starts spinning after 1 s.
 * StartRotate raises speed to topSpeed, then shows the tap-to-stop panel. A tap runs BreakRotate,
 * which stops the wheel, picks a slot by weight, tweens the wheel to that slot and plays
 * particles. It then adds the coins and shows a notice popup.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static dcUtil;

/// <summary>
/// One wheel slot: the coins it gives, its weight in the pick, and the slot object whose angle
/// the wheel stops at.
/// </summary>
[System.Serializable]
public class CoinInfo
{
	public int coin;
	public int rate;
	public GameObject obj;
}

public class UIWheelOfFortune : MonoBehaviour
{
	public GameObject panel;
	public GameObject wheel;
	public Text[] texts;
	public CoinInfo[] coinInfos;
	public GameObject panelTapToStop;
	public float topSpeed = 20.0f;
	public float speed = 0.0f;
	public GameObject prefabParticleCoin;
	public GameObject particleStar;

	void Start()
	{
		Show();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		// Labels beyond the number of coinInfos keep their existing text.
		for (int i = 0; i < texts.Length; ++i)
		{
			if (coinInfos.Length > i)
			{
				texts[i].text = coinInfos[i].coin.ToString();
			}
		}

		StartSpin();
	}

	public void StartSpin()
	{
		var seq = DOTween.Sequence();
		seq.AppendInterval(1.0f);
		seq.AppendCallback(() =>
		{
			StartCoroutine(StartRotate());
		});
	}

	void Update()
	{
		// speed is in degrees per frame, so how fast the wheel turns depends on the frame rate.
		wheel.transform.Rotate(Vector3.forward, speed);
	}

	IEnumerator StartRotate()
	{
		while (speed < topSpeed)
		{
			// With topSpeed 20 each step adds 2 every 0.1 s, so about ten steps take roughly 1 s;
			// the assignment after the loop snaps any float overshoot to topSpeed.
			speed += topSpeed * 0.1f;
			yield return new WaitForSeconds(0.1f);
		}

		speed = topSpeed;
		panelTapToStop.SetActive(true);
		particleStar.SetActive(true);
	}

	IEnumerator BreakRotate()
	{
		yield return new WaitForSeconds(0.5f);

		speed = 0.0f;
		var index = 0;
		var range = 0;
		// Weighted pick: roll is in [0, total) because the int Random.Range excludes its max. With
		// rates 5, 3 and 2, total 10 and roll 6, slot 0 covers 0-4 and slot 1 covers 5-7, so index
		// 1 wins. If every rate is 0, the roll is 0, no slot matches and index stays 0.
		for (int i = 0; i < coinInfos.Length; ++i)
		{
			range += coinInfos[i].rate;
		}

		Log(range.ToString());

		var roll = Random.Range(0, range);
		range = 0;
		for (int i = 0; i < coinInfos.Length; ++i)
		{
			if (range <= roll && range + coinInfos[i].rate > roll)
			{
				index = i;
				break;
			}

			range += coinInfos[i].rate;
		}

		var angle = coinInfos[index].obj.transform.localRotation.eulerAngles;

		// Negating the slot's local z angle turns that slot to the wheel's zero orientation; the
		// added 720 with FastBeyond360 lets the tween run through full turns instead of taking the
		// shortest path.
		angle.z = 720.0f + angle.z * -1.0f;

		var seq = DOTween.Sequence();
		seq.Append(wheel.transform.DOLocalRotate(angle, 0.5f, RotateMode.FastBeyond360));
		seq.AppendCallback(() =>
		{
			particleStar.SetActive(false);
		});
		seq.AppendInterval(0.5f);
		seq.AppendCallback(() =>
		{
			var p = GameObject.Instantiate(prefabParticleCoin);
			Destroy(p, 1.0f);
		});
		seq.AppendInterval(0.5f);
		seq.AppendCallback(() =>
		{
			// index is captured by the closure, so the popup reports the same slot the wheel
			// stopped on.
			ShowResultPopup(coinInfos[index]);
		});
	}

	public void OnTouchToStop()
	{
		panelTapToStop.SetActive(false);

		var seq = DOTween.Sequence();
		seq.AppendCallback(() =>
		{
			StartCoroutine(BreakRotate());
		});
	}

	public void ShowResultPopup(CoinInfo info)
	{
		// Coins are granted as the popup opens, before the player dismisses it; the popup's yes
		// action hides the wheel.
		GameInfo.Instance.Coin += info.coin;
		UI.Instance.ready.UpdateCoin();

		var msg = string.Format("Get {0} coins", info.coin);

		UI.Instance.noticePopup.Show(msg, () =>
		{
			gameObject.SetActive(false);
		}, null);
	}
}
