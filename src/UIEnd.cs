using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Endless game over. Its buttons are GameStateEnd's handlers (OnRevive, OnBuyReviveLife,
/// OnReviveByLife, OnReviveByCoin, OnTryAgain, OnGoMain).
/// </summary>
public class UIEnd : MonoBehaviour
{
	public Image panel;
	public Text textScore;
	public Text textBest;
	public GameObject newBest;
	public Text textRoad;
	public Text textCoin;

	public GameObject panelRevive;
	public ActionRadial reviveTimer;
	public Button btnRevive;
	public Text textCurrentReviveLife;
	public GameObject buyReviveLife;
	public GameObject reviveByLife;
	public GameObject reviveCoin;

	public void Show()
	{
		gameObject.SetActive(true);

		textScore.text = string.Format("{0}", (int)GameInfo.Instance.Score);
		textBest.text = string.Format("BEST : {0}", GameInfo.Instance.BestScore);
		newBest.SetActive(GameInfo.Instance.NewBest);
		textRoad.text = string.Format("ROAD {0}", Player.Instance.Track);
		textCoin.text = string.Format("{0}", GameInfo.Instance.Coin);

		// As in UIChallengeFail: revive is offered once per run and only when a video can play.
		bool bRevive = !Player.Instance.UsedContinue && VoodooSauce.IsRewardedVideoAvailable();
		panelRevive.SetActive(bRevive);
		if (bRevive)
		{
			ShowReviveLife();
			reviveCoin.SetActive(GameInfo.bUseCoin);
		}

		// Drops in from one screen above with a small bounce, then the revive timer runs.
		panel.transform.Translate(0f, 1136f, 0f, Space.Self);

		Sequence s = DOTween.Sequence();
		s.Append(panel.transform.DOLocalMoveY(-10f, 0.5f));
		s.Append(panel.transform.DOLocalMoveY(0f, 0.1f));
		s.AppendCallback(() =>
		{
			if (bRevive)
			{
				reviveTimer.Begin(() =>
				{
					btnRevive.interactable = false;
				});
			}
		});
	}

	public void ShowReviveLife()
	{
		// With saved lives one can be spent; with none, the buy option shows instead.
		buyReviveLife.SetActive(GameInfo.Instance.ReviveLife <= 0);
		reviveByLife.SetActive(GameInfo.Instance.ReviveLife > 0);
		textCurrentReviveLife.text = string.Format("{0}", GameInfo.Instance.ReviveLife);
	}
}
