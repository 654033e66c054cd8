using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The ready (main) screen: best score, coins, stars, badges, and the taps that leave it.
/// </summary>
public class UIReady : MonoBehaviour
{
	public Text textBest;
	public Text textCoin;
	public Text textStar;
	public GameObject newSkinBadge;
	public GameObject challengeBadge;
	public Text textChallengeCount;
	public GameObject stageModeBadge;
	public GameObject btnNoAds;
	public GameObject soundOff;
	public GameObject vibrateOff;

	// Coins granted by IAPPurchase.coin1, coin2 and coin3.
	public int[] coinPacks = { 1000, 3000, 10000 };

	// Endless runs between two offers of a challenge.
	const int TRY_CHALLENGE_RUNS = 3;
	const string NOTICED_SKIN = "NOTICED_SKIN_{0}";

	public void Show()
	{
		gameObject.SetActive(true);

		textBest.text = string.Format("{0}", GameInfo.Instance.BestScore);
		textStar.text = string.Format("{0}", GameInfo.Instance.Star);
		UpdateCoin();
		CheckPremium();
		UpdateChallengeButton();
		UpdateSwitches();
		newSkinBadge.SetActive(SkinManager.Instance.HasNewUnlockSkin() + TailManager.Instance.HasNewUnlockSkin() > 0);
		stageModeBadge.SetActive(StageModeManager.Instance.HasNewStage());

		// Leaving a challenge comes back to the challenge map; otherwise a challenge is offered
		// every few endless runs.
		if (GameController.bShowChallenge)
		{
			GameController.bShowChallenge = false;
			ShowChallengeMap();
		}
		else if (GameInfo.TryChallengeCounter >= TRY_CHALLENGE_RUNS)
		{
			GameInfo.TryChallengeCounter = 0;
			// Offered once the screen has faded in.
			DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => {
				UI.Instance.tryChallengePopup.ShowPopup();
			});
		}
	}

	/// <summary>
	/// Loads the saved race stage and shows its ready panel; bClick is true for a tap.
	/// </summary>
	public void OnRace(bool bClick)
	{
		if (bClick)
			SoundFx.Instance.PlayClick();

		// Read from the saved key, since this can run before RaceManager.Start loads it.
		int id = PlayerPrefs.GetInt("RACE_LAST_STAGE", 1);
		GameLogic.Instance.StartMission(GameMode.RACE, id);

		gameObject.SetActive(false);
		UI.Instance.challengeReady.Show(GameLogic.Instance.GetInfo(GameMode.RACE, id).GetDesc());
	}

	/// <summary>
	/// Runs on every endless score gain; a skin unlocked by the run (e.g. by score) is announced once.
	/// </summary>
	public void CheckNewSkinIngame()
	{
		int id = SkinManager.Instance.GetNewUnlockSkinId();
		string key = string.Format(NOTICED_SKIN, id);
		if (id == 0 || PlayerPrefs.GetInt(key, 0) == 1)
			return;

		PlayerPrefs.SetInt(key, 1);
		SkinInfo info = SkinManager.Instance.GetSkinInfo(id);
		UI.Instance.noticeBanner.Show(info != null ? info.icon : null, "New skin unlocked!", 0.0f, null);
	}

	public void UpdateChallengeButton()
	{
		textChallengeCount.text = string.Format("{0}/{1}", GameLogic.Instance.GetChallengeClearCount(), GameLogic.Instance.GetChallengeTableCount());
		challengeBadge.SetActive(GameLogic.Instance.HasNewChallenge());
	}

	public void UpdateCoin()
	{
		textCoin.text = string.Format("{0}", GameInfo.Instance.Coin);
	}

	public void CheckPremium()
	{
		btnNoAds.SetActive(!VoodooSauce.IsPremium());
	}

	public void OnSuccessBuyCoin(string productId)
	{
		int index = productId == IAPPurchase.coin1 ? 0 : productId == IAPPurchase.coin2 ? 1 : 2;
		GameInfo.Instance.Coin += coinPacks[index];
		UpdateCoin();
		UI.Instance.noticePopup.Show(string.Format("You gain {0} coins.", coinPacks[index]), null, null);
	}

	// The remove-ads button; billing reports the result to IAPPurchase.
	public void OnNoAds()
	{
		SoundFx.Instance.PlayClick();
		VoodooSauce.Purchase(IAPPurchase.productId1);
	}

	// Starts an endless run (the tutorial, once, is shown by the in-game state).
	public void OnPlay()
	{
		if (!GameController.Instance.IsReady() || GameLogic.gameMode != GameMode.ENDLESS)
			return;

		GameController.Instance.gamestateReady.End();
	}

	public void OnChallenge()
	{
		SoundFx.Instance.PlayClick();
		ShowChallengeMap();
	}

	public void OnChallengeList()
	{
		SoundFx.Instance.PlayClick();
		UI.Instance.challenge.Show();
	}

	public void OnStageMode()
	{
		SoundFx.Instance.PlayClick();
		StageModeManager.Instance.SetShowedStage();
		StageModeManager.Instance.StartMission();
		GameController.Instance.gamestateReady.End();
	}

	public void OnSkin()
	{
		SoundFx.Instance.PlayClick();
		UI.Instance.skin.Show();
	}

	// The shop popup of the player's cohort.
	public void OnShop()
	{
		if (VoodooSauce.GetPlayerCohort() == "REDO_IAP_SHOP")
			UI.Instance.newShopPopup.ShowNewShop();
		else
			UI.Instance.shopPopup.ShowShop();
	}

	public void OnWheel()
	{
		SoundFx.Instance.PlayClick();
		UI.Instance.wheelOfFortune.Show();
	}

	public void OnLeaderboard()
	{
		SoundFx.Instance.PlayClick();
		GameCenter.ShowLeaderboard();
	}

	public void OnSound()
	{
		GameInfo.Instance.UseSound = !GameInfo.Instance.UseSound;
		UpdateSwitches();
	}

	public void OnVibrate()
	{
		GameInfo.Instance.UseVibrate = !GameInfo.Instance.UseVibrate;
		UpdateSwitches();
	}

	// The back key closes the newest popup.
	public void OnBack()
	{
		GameInfo.Instance.ClosePopup();
	}

	void UpdateSwitches()
	{
		soundOff.SetActive(!GameInfo.Instance.UseSound);
		vibrateOff.SetActive(!GameInfo.Instance.UseVibrate);
	}

	// This cohort plays races inside the challenge map and uses its own map.
	void ShowChallengeMap()
	{
		if (VoodooSauce.GetPlayerCohort() == "ADD_RACE_IN_CHALLENGE")
			UI.Instance.challengeMap_Race.Show();
		else
			UI.Instance.challengeMap.Show();
	}
}
