/*
 * Drives the example's skin, tail, road, shop, wheel and ready-screen flows through GameTest's
 * press, drag and wait commands, then checks the saved PlayerPrefs values, GameInfo counters and
 * the visible UI. Each test first calls GameTest.Start, so saved values, static state and the
 * cohort begin fresh. Many tests then seed a stat such as STAT_PLAYGAMES before opening the screen
 * that reads it, since the screens read those stats when they open. Small helpers read the notice
 * popup, fetch the nth button of a list, and play one endless run to its end and back to the ready
 * screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// Skins, tails, roads, the shop, the wheel of fortune, purchase results, the ready screen's taps.
public class ShopTests
{
	/// <summary>
	/// Read on each access rather than stored, so every test gets the instance that exists after
	/// its own GameTest.Start.
	/// </summary>
	static UI Ui { get { return UI.Instance; } }
	static GameInfo Info { get { return GameInfo.Instance; } }

	static string Notice()
	{
		// Null when the popup is hidden, so a test can assert that it closed, as
		// BackClosesTheTopPopup does, as well as compare its text.
		return Ui.noticePopup.gameObject.activeSelf ? Ui.noticePopup.text.text : null;
	}

	static T Node<T>(ralnezo.UIList list, int n) where T : Component
	{
		// n counts from 1, like the #n in the press commands it is paired with, e.g. Node(Ui.skin,
		// 3) with SkinButton#3.
		return list.content.transform.GetChild(n - 1).GetComponent<T>();
	}

	// An endless run that dies on the first road, then back to the ready screen.
	static void PlayAndGoMain()
	{
		GameTest.Play();
		// Each call finishes one endless game; ChallengesAreOfferedAfterThreeEndlessRuns relies on
		// that to count runs.
		GameTest.Run("wait 0.5", "drag -300", "wait 3", "press End OnGoMain", "wait 1");
	}

	[Fact]
	public void UnlockedSkinIsAppliedOnExitWithItsPools()
	{
		GameTest.Start();
		PlayerPrefs.SetInt(GameInfo.STAT_PLAYGAMES, 5);	// skin 3: "Play 5 games"
		GameTest.Run("press Ready OnSkin", "wait 0.5");
		// With 5 games played, 2 of the 12 skins are unlocked: the starting skin and skin 3.
		Assert.Equal("2", Ui.skin.curCount.text);
		Assert.Equal("12", Ui.skin.maxCount.text);
		Assert.True(Node<UISkinButton>(Ui.skin, 3).unlocked.gameObject.activeSelf);

		GameTest.Run("press SkinButton#3 OnSelect", "press Skin OnExit", "wait 1");
		// The default 0 is returned if the key was never written, so reading 3 proves that Exit
		// saved the choice.
		Assert.Equal(3, PlayerPrefs.GetInt("SKINID", 0));
		Assert.True(GameController.Instance.IsReady());
		Assert.False(Ui.skin.gameObject.activeSelf);
		// The reloaded road's balls come from the rebuilt pools, in the new skin's material.
		var balls = Object.FindObjectsOfType<Ball>().Where(b => b.name == "RedSphere" && b.gameObject.activeInHierarchy).ToList();
		Assert.NotEmpty(balls);
		Assert.All(balls, b => Assert.Equal("Skin3RedSphere", b.GetComponent<MeshRenderer>().sharedMaterial.name));
		Assert.Equal("Skin3RedSphere", Player.Instance.sphere.GetComponent<MeshRenderer>().sharedMaterial.name);
	}

	[Fact]
	public void LockedSkinShowsItsConditionAndHiddenOnesTheirDay()
	{
		GameTest.Start();
		PlayerPrefs.SetInt(GameInfo.STAT_PLAYGAMES, 2);
		GameTest.Run("press Ready OnSkin", "wait 0.5", "press SkinButton#3 OnSelect");
		UISkinConditionPopup popup = Ui.skinPopup;
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("Play 5 games", popup.desc.text);
		Assert.Equal("2", popup.count.text);
		Assert.Equal("5", popup.max.text);
		// 2 of the 5 required games gives a fill of 2 / 5 = 0.4, compared to 3 decimals.
		Assert.Equal(0.4f, popup.gauge.fillAmount, 3);

		UISkinButton hidden = Node<UISkinButton>(Ui.skin, 10);
		// Play days are 0 after the reset, so skin 10 stays hidden and shows only its day, with
		// the shared hidden sprite.
		Assert.Equal("Day 2", hidden.hiddenDesc.text);
		Assert.Same(SkinManager.Instance.sprHidden, hidden.skin.sprite);
		GameTest.Run("press SkinPopup OnNo", "wait 0.5", "press SkinButton#10 OnSelect");
		Assert.Equal("Day 2", popup.hiddenDesc.text);
		Assert.False(popup.gaugeBg.gameObject.activeSelf);
		// Selecting locked skins opens their popup but leaves the chosen skin at 1.
		Assert.Equal(1, SkinManager.Instance.skinId);
	}

	[Theory]
	[InlineData("MOVE_DAILYSKIN_TO_SKINSHOP", true)]
	[InlineData(null, false)]
	public void DailySkinIsEarnedOnItsDayAndAnnouncedInItsCohort(string cohort, bool popup)
	{
		GameTest.Start(cohort);
		PlayAndGoMain();	// the next start counts play day 1
		GameTest.Run("press Ready OnSkin", "wait 0.5");
		// Skin 9 is the first of the hidden list 9..12 and is earned on play day 1, so it shows
		// its real icon.
		UISkinButton day1 = Node<UISkinButton>(Ui.skin, 9);
		Assert.True(day1.unlocked.gameObject.activeSelf);
		Assert.Same(SkinManager.Instance.GetSkinInfo(9).icon, day1.skin.sprite);
		// Only the MOVE_DAILYSKIN_TO_SKINSHOP cohort announces it with the popup; with no cohort
		// the popup stays hidden.
		Assert.Equal(popup, Ui.dailyHiddenSkinPopup.gameObject.activeSelf);
		if (popup)
			Assert.Same(day1.skin.sprite, Ui.dailyHiddenSkinPopup.skin[0].transform.Find("Image").GetComponent<Image>().sprite);

		// Shown once.
		GameTest.Run("press DailyHiddenSkinPopup OnYes", "press Skin OnExit", "wait 0.5", "press Ready OnSkin", "wait 0.5");
		Assert.False(Ui.dailyHiddenSkinPopup.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(null, 10)]
	[InlineData("ADD_WHEEL_OF_FORTUNE", 100)]
	public void LockedTailIsBoughtSelectedAndWornByTheRunner(string cohort, int price)
	{
		GameTest.Start(cohort);
		SkinTable tail = TailManager.Instance.GetTable(2);
		GameTest.Run("press Ready OnSkin", "wait 0.5", "press Skin OnTail", "wait 0.5", "press TailButton#2 OnSelect", "press BuySkinPopup OnYes", "wait 0.5");
		// With no currency, the buy ends in this notice and the tail stays locked.
		Assert.Equal("Not enough star.", Notice());
		Assert.False(tail.IsUnlocked());

		// Giving both currencies price + 1 covers whichever one the cohort charges: 11 stars less
		// 10 leaves 1 with no cohort, and 101 coins less 100 leaves 1 under ADD_WHEEL_OF_FORTUNE.
		Info.Star = Info.Coin = price + 1;
		GameTest.Run("press Notice OnYes", "wait 0.5", "press TailButton#2 OnSelect", "press BuySkinPopup OnYes", "wait 0.5");
		// The currency that is not charged stays at price + 1.
		Assert.Equal(cohort == null ? 1 : price + 1, Info.Star);
		Assert.Equal(cohort == null ? price + 1 : 1, Info.Coin);
		Assert.True(tail.IsUnlocked());
		Assert.True(Node<UITailButton>(Ui.tail, 2).selected.gameObject.activeSelf);

		GameTest.Run("press Tail OnExit", "wait 0.5");
		Assert.Equal(2, PlayerPrefs.GetInt("TAILID", 0));
		// The runner wears an instance of the Tail2 prefab, hence the (Clone) suffix that Unity
		// adds.
		Assert.Equal("Tail2(Clone)", Player.Instance.tail.name);
	}

	[Fact]
	public void UnlockedRoadIsAppliedToTheMaps()
	{
		GameTest.Start();
		PlayerPrefs.SetInt(GameInfo.STAT_PLAYGAMES, 10);	// road 3: "Play 10 games"
		GameTest.Run("press Ready OnSkin", "wait 0.5", "press Skin OnRoad", "press RoadButton#2 OnSelect");
		// Road 2 is still locked, so selecting it shows its condition instead.
		Assert.Equal("Score 50 points", Ui.skinPopup.desc.text);

		GameTest.Run("press SkinPopup OnNo", "wait 0.5", "press RoadButton#3 OnSelect", "press Road OnExit");
		Assert.Equal(3, PlayerPrefs.GetInt("ROADID", 0));
		var roads = Object.FindObjectsOfType<Map>().Where(m => m.gameObject.activeInHierarchy).ToList();
		// More than one active road is required, so the check covers reloaded maps beyond the
		// first.
		Assert.True(roads.Count > 1);
		Assert.All(roads, m => Assert.StartsWith("Road3_", m.GetComponent<MeshRenderer>().sharedMaterial.name));
	}

	[Fact]
	public void ShopPurchasesGoToBillingAndFail()
	{
		GameTest.Start();
		GameTest.Run("press Ready OnShop", "wait 0.5");
		Assert.True(Ui.shopPopup.gameObject.activeSelf);
		Assert.Equal("", Ui.shopPopup.prices[0].text);

		GameTest.Run("press Shop OnNoAds");
		// Each purchase here ends in this notice, and none of premium, the no-ads button or revive
		// lives change.
		Assert.Equal("PurchasingUnavailable", Notice());
		GameTest.Run("press Notice OnYes", "wait 0.5", "press Shop OnBuyReviveLife");
		Assert.Equal("PurchasingUnavailable", Notice());
		Assert.False(VoodooSauce.IsPremium());
		Assert.True(Ui.ready.btnNoAds.activeSelf);
		Assert.Equal(0, Info.ReviveLife);
	}

	[Fact]
	public void ShopGivesCoinsForAVideoAndAHeartFor500Coins()
	{
		GameTest.Start("REDO_IAP_SHOP");
		GameTest.Run("press Ready OnShop", "wait 0.5", "press NewShop On500CoinWithAd");
		// The video reward credits 500 coins at once and refreshes the ready screen's coin text.
		Assert.Equal(500, Info.Coin);
		Assert.Equal("500", Ui.ready.textCoin.text);

		GameTest.Run("press Notice OnYes", "wait 0.5", "press NewShop OnBuyHeartWithCoin");
		// A heart costs all 500 coins, so the second try, with 0 coins, is refused.
		Assert.Equal(0, Info.Coin);
		Assert.Equal(1, Info.ReviveLife);

		GameTest.Run("press Notice OnYes", "wait 0.5", "press NewShop OnBuyHeartWithCoin");
		Assert.Equal("Not enough coin.", Notice());
		Assert.Equal(1, Info.ReviveLife);
	}

	[Fact]
	public void CompletedPurchasesGrantWhatTheyBuy()
	{
		GameTest.Start();
		IAPPurchase iap = Object.FindObjectOfType<IAPPurchase>();
		// The purchase callbacks are called directly, with no store involved, to check what each
		// product grants.
		iap.OnPurchaseComplete(IAPPurchase.productId1);
		Assert.True(VoodooSauce.IsPremium());
		Assert.False(Ui.ready.btnNoAds.activeSelf);
		Assert.Equal("Success to remove Ads!", Notice());

		iap.OnPurchaseComplete(IAPPurchase.productId2);
		Assert.Equal(10, Info.ReviveLife);

		// A duplicate transaction counts as paid.
		iap.OnPurchaseFailure(IAPPurchase.coin2, PurchaseFailureReason.DuplicateTransaction);
		// coin2 credits the amount of the ready screen's second coin pack, coinPacks[1], starting
		// from 0.
		Assert.Equal(Ui.ready.coinPacks[1], Info.Coin);
		Assert.Equal(Info.Coin.ToString(), Ui.ready.textCoin.text);
	}

	[Fact]
	public void WheelGivesTheSlotItsRatesPick()
	{
		GameTest.Start("ADD_WHEEL_OF_FORTUNE");
		UIWheelOfFortune wheel = Ui.wheelOfFortune;
		// Zeroing every slot before opening the wheel makes the outcome independent of the
		// configured odds.
		foreach (CoinInfo slot in wheel.coinInfos)
			slot.rate = 0;
		wheel.coinInfos[3].rate = 1;	// only the fourth slot can win
		int prize = wheel.coinInfos[3].coin;

		GameTest.Run("press Ready OnWheel", "wait 3");
		// After spinning for 3 seconds, the wheel waits for the tap to stop.
		Assert.True(wheel.panelTapToStop.activeSelf);
		GameTest.Run("press Wheel OnTouchToStop", "wait 2.5");
		Assert.Equal(prize, Info.Coin);
		Assert.Equal(prize.ToString(), Ui.ready.textCoin.text);
		Assert.Equal("Get " + prize + " coins", Notice());

		GameTest.Run("press Notice OnYes", "wait 0.5");
		Assert.False(wheel.gameObject.activeSelf);
	}

	[Fact]
	public void ChallengesAreOfferedAfterThreeEndlessRuns()
	{
		GameTest.Start();
		PlayAndGoMain();
		PlayAndGoMain();
		Assert.False(Ui.tryChallengePopup.gameObject.activeSelf);
		PlayAndGoMain();
		// The offer appears after the third run and not after the second.
		Assert.Equal("Try Classic mode!", Ui.tryChallengePopup.text.text);

		GameTest.Run("press TryChallengePopup OnYes", "wait 0.5");
		Assert.True(Ui.challenge.gameObject.activeSelf);
	}

	[Fact]
	public void SkinEarnedInARunIsAnnouncedOnce()
	{
		GameTest.Start();
		PlayerPrefs.SetInt(GameInfo.STAT_PLAYGAMES, 4);	// this run earns skin 3
		GameTest.Play();
		// Waits in 0.1 second steps, at most 100 of them (10 seconds), and stops as soon as the
		// run first scores, when the unlock is announced.
		for (int i = 0; i < 100 && Info.Score == 0; i++)
			GameTest.Run("wait 0.1");
		Assert.True(Ui.noticeBanner.gameObject.activeSelf);
		Assert.Equal("New skin unlocked!", Ui.noticeBanner.text.text);
		Assert.Same(SkinManager.Instance.GetSkinInfo(3).icon, Ui.noticeBanner.imgSkin.sprite);

		float score = Info.Score;
		GameTest.Run("wait 5");
		// The run keeps scoring while the banner has hidden and does not return.
		Assert.True(Info.Score > score);
		Assert.False(Ui.noticeBanner.gameObject.activeSelf);
	}

	[Fact]
	public void BackClosesTheTopPopup()
	{
		GameTest.Start();
		// With no wait between the taps, the notice opens on top of the open shop.
		GameTest.Run("press Ready OnShop", "press Shop OnBuyHeartWithCoin", "wait 0.5");
		Assert.Equal("Not enough coin.", Notice());

		// Each back press closes only the topmost popup: first the notice, then the shop; then
		// ClosePopup finds nothing left and returns false.
		GameTest.Run("press Ready OnBack", "wait 0.5");
		Assert.Null(Notice());
		Assert.True(Ui.shopPopup.gameObject.activeSelf);
		GameTest.Run("press Ready OnBack", "wait 0.5");
		Assert.False(Ui.shopPopup.gameObject.activeSelf);
		Assert.False(Info.ClosePopup());
	}

	// Sound and vibration off: a run is silent and still. Sound on: the leaderboard tap clicks.
	[Fact]
	public void ReadySwitchesSoundAndVibrationAndShowsTheLeaderboard()
	{
		GameTest.Start();
		// Each press turns its setting off from the launch value.
		GameTest.Run("press Ready OnSound", "press Ready OnVibrate");
		// Cleared so the check below only sees what the run logs.
		Host.Logs.Clear();
		GameTest.Play();
		GameTest.Run("wait 3", "drag -120", "wait 3");
		// Cast because the leaderboard line shows the score as a whole number.
		int score = (int)Info.Score;
		Assert.True(score > 0);
		GameTest.Run("press End OnGoMain", "wait 1");
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("sound ") || l.StartsWith("vibrate:"));

		// The second OnSound press turns sound back on, so the leaderboard tap logs a click along
		// with the submitted score.
		GameTest.Run("press Ready OnSound", "press Ready OnLeaderboard");
		Assert.Contains("sound click", Host.Logs);
		Assert.Contains("leaderboard SCORE: " + score, Host.Logs);
	}

	[Fact]
	public void UnlockRules()
	{
		GameTest.Start();
		// Bought: free at price 0, otherwise locked until paid, and never announced.
		Assert.True(TailManager.Instance.GetTable(1).IsUnlocked());
		SkinTable tail = TailManager.Instance.GetTable(2);
		// A bought item's rate is 0 until ConfirmUnlock, then 1.
		Assert.Equal(0f, tail.GetAchieveRate());
		tail.ConfirmUnlock();
		Assert.True(tail.IsUnlocked());
		Assert.Equal(1f, tail.GetAchieveRate());
		Assert.False(tail.IsNewUnlocked("UNLOCKEDTAIL_{0}"));

		// Achievement: unlocked at its count, announced until confirmed.
		SkinManager skins = SkinManager.Instance;
		PlayerPrefs.SetInt(GameInfo.STAT_PLAYGAMES, 4);
		Assert.False(skins.GetTable(3).IsUnlocked());
		// 4 of 5 games gives 0.8; at 7 games the rate stops at 1 rather than 1.4.
		Assert.Equal(0.8f, skins.GetTable(3).GetAchieveRate(), 3);
		PlayerPrefs.SetInt(GameInfo.STAT_PLAYGAMES, 7);
		Assert.True(skins.GetTable(3).IsUnlocked());
		Assert.Equal(1f, skins.GetTable(3).GetAchieveRate());
		Assert.Equal(3, skins.GetNewUnlockSkinId());

		// Hidden: each daily skin on its play day, in day order.
		PlayerPrefs.SetInt(GameInfo.STAT_PLAYDAYS, 2);
		// The hidden list keeps day order whatever the current play day.
		Assert.Equal(new[] { 9, 10, 11, 12 }, skins.GetHiddenList());
		Assert.True(skins.GetTable(10).IsUnlocked());
		Assert.False(skins.GetTable(11).IsUnlocked());
		// Four unlocked: skins 1, 3, 9 and 10; skin 11 needs day 3.
		Assert.Equal(4, skins.GetUnlockedCount());
		// Skin 3 is still unconfirmed, so it is reported as new.
		Assert.Equal(3, skins.HasNewUnlockSkin());

		skins.ConfirmNewUnlockSkin();
		Assert.Equal(0, skins.HasNewUnlockSkin());
		// Confirming clears the new mark and saves GAINED_DAILYSKIN as 2, the play day reached.
		Assert.Equal(2, PlayerPrefs.GetInt("GAINED_DAILYSKIN", 0));
	}
}
