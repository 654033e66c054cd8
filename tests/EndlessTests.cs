using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Endless mode from the example's start: the run, the end screen, revive, try again, go main, pause.
public class EndlessTests
{
	// Runs frames until the condition holds, at most the given seconds.
	static void Until(Func<bool> done, float seconds = 60f)
	{
		for (int i = 0; i < seconds * 60f && !done(); i++)
			Host.Step();
		Assert.True(done());
	}

	// Steers into the left lane, where the first road's next ball group has another colour.
	static void Die()
	{
		GameTest.Run("drag -120");
		Until(() => UI.Instance.end.gameObject.activeSelf);
	}

	static bool Showing(string fx)
	{
		return GameObject.Find("Fx" + fx + "(Clone)") != null;
	}

	[Fact]
	public void FirstRunShowsTheTutorialThenScoresChangesColourJumpsRoadsAndDiesIntoTheEndScreen()
	{
		GameTest.Start();
		Assert.True(UI.Instance.ready.gameObject.activeSelf);
		GameTest.Run("press Ready OnPlay", "wait 0.5");
		Assert.True(UI.Instance.tutorial.gameObject.activeSelf);
		Assert.False(GameController.Instance.IsPlaying());
		Assert.Equal(1, PlayerPrefs.GetInt("SHOW_TUTORIAL", 0));

		// Road 1: a red jump box, a red ball in the middle lane, a dash pad, a green jump box.
		GameTest.Run("press Tutorial OnOk", "wait 0.5");
		Player player = Player.Instance;
		Assert.True(GameController.Instance.IsPlaying());
		Until(() => player.sphere.CompareTag("Green"));
		Assert.Equal(1, player.Track);
		Assert.Equal(1, (int)GameInfo.Instance.Score);
		Assert.True(player.spline.followSpeed > 14.5f);

		// The sliding green ball, taken before the jump, turns off the avoid area it is tied to.
		Until(() => player.Track == 2);
		BallLR side = UnityEngine.Object.FindObjectsOfType<BallLR>().Single(b => b.enabled && b.ball != null && !b.ball.activeSelf);
		Assert.False(side.avoidArea.transform.GetChild(0).gameObject.activeSelf);

		// The jump at the road's end lands on road 2 with its label.
		Until(() => player.Track == 2 && !player.IsJumping);
		Assert.Equal("ROAD 2", GameObject.Find("FxGreat(Clone)").GetComponentInChildren<Text>().text);
		Assert.True(player.sphere.transform.position.y < -5f);

		// Steering stops at the road's edge; the green ball there kills the red runner.
		GameTest.Run("drag -400");
		Assert.Equal(-1.8f, player.ball.transform.localPosition.x, 3);
		Until(() => !player.IsLive);
		int score = (int)GameInfo.Instance.Score;
		Assert.True(score > 1);
		Assert.False(GameController.Instance.IsPlaying());
		Assert.True(UI.Instance.end.gameObject.activeSelf);
		Assert.Equal(score.ToString(), UI.Instance.end.textScore.text);
		Assert.Equal("BEST : " + score, UI.Instance.end.textBest.text);
		Assert.Equal("ROAD 2", UI.Instance.end.textRoad.text);
		Assert.Equal(score, PlayerPrefs.GetInt("BestScore", 0));
		Assert.Equal((long)score, Social.Scores["SCORE"]);
		Assert.Contains("ROAD_0002", Host.Logs);
		Assert.Contains("POINT_00000_00020", Host.Logs);
	}

	[Fact]
	public void SecondSetRoadsGiveComboAndAvoidBonusSlideTheirGatesAndKillOnTheArea()
	{
		GameTest.Start();
		GameTest.Play();
		Player player = Player.Instance;
		Until(() => player.Track == 11 && !player.IsJumping);
		float score = GameInfo.Instance.Score;
		Gate gate = null;
		foreach (Gate g in UnityEngine.Object.FindObjectsOfType<Gate>())
			if (g.gameObject.activeInHierarchy && g.transform.position.y == player.transform.position.y)
				gate = g;
		float gateX = gate.gate.transform.localPosition.x;

		// Going straight: the combo ball (1) and the group with no red ball (5); the gate moves.
		Until(() => player.Track == 12);
		Assert.Equal(score + 6, GameInfo.Instance.Score);
		Assert.Equal(1, player.ComboCount);
		Assert.NotEqual(gateX, gate.gate.transform.localPosition.x);

		// In the left lane through the jump: the green jump box, then the red area kills.
		GameTest.Run("drag -120");
		Until(() => !player.IsLive);
		Assert.True(player.sphere.CompareTag("Green"));
		Assert.Equal(12, player.Track);
		Assert.Equal(score + 6, GameInfo.Instance.Score);
	}

	[Theory]
	[InlineData("OnRevive", 0, 0, null)]
	[InlineData("OnReviveByLife", 1, 0, null)]
	[InlineData("OnReviveByLife", 0, 0, "Not Enough Life")]
	[InlineData("OnReviveByCoin", 0, 10, null)]
	[InlineData("OnReviveByCoin", 0, 9, "Not Enough Coin")]
	[InlineData("OnBuyReviveLife", 0, 0, "PurchasingUnavailable")]
	public void ReviveIsOfferedOncePerRunByVideoLifeOrTenCoins(string tap, int lives, int coins, string notice)
	{
		GameTest.Start();
		GameInfo.Instance.ReviveLife = lives;
		GameInfo.Instance.Coin = coins;
		GameTest.Play();
		Die();
		Assert.True(UI.Instance.end.panelRevive.activeSelf);

		GameTest.Run("press End " + tap, "wait 0.5");
		Player player = Player.Instance;
		if (notice != null)
		{
			Assert.Equal(notice, UI.Instance.noticePopup.text.text);
			Assert.True(UI.Instance.noticePopup.gameObject.activeSelf);
			Assert.False(player.IsLive);
			Assert.Equal(lives, GameInfo.Instance.ReviveLife);
			Assert.Equal(coins, GameInfo.Instance.Coin);
			return;
		}

		Assert.True(GameController.Instance.IsPlaying());
		Assert.True(player.IsLive);
		Assert.True(player.spline.followSpeed > 0f);
		Assert.Equal(0, GameInfo.Instance.ReviveLife);
		Assert.Equal(0, GameInfo.Instance.Coin);
		Assert.Contains("REVIVE_ROAD0001", Host.Logs);
		Assert.Equal(1, PlayerPrefs.GetInt(GameInfo.STAT_USEREVIVE, 0));

		// Out of the three seconds' shield, the next death offers no revive.
		Until(() => !player.IsInvincible);
		Until(() => player.Track == 2 && !player.IsJumping);
		Die();
		Assert.False(UI.Instance.end.panelRevive.activeSelf);
	}

	[Fact]
	public void TryAgainPlaysAtOnceAndGoMainFadesToReadyWithAnInterstitialBetweenUnlessForceNoAds()
	{
		GameTest.Start();
		GameTest.Play();
		Until(() => Player.Instance.Track == 1);
		Die();
		Host.Logs.Clear();
		GameTest.Run("press End OnTryAgain", "wait 0.1");
		Assert.Contains("ad: interstitial shown", Host.Logs);
		Assert.True(GameController.Instance.IsPlaying());
		Assert.False(UI.Instance.ready.gameObject.activeSelf);
		Assert.Equal(1, GameInfo.Instance.Star);

		// ForceNoAds skips the next interstitial only.
		Until(() => Player.Instance.Track == 1);
		Die();
		GameInfo.Instance.ForceNoAds = true;
		Host.Logs.Clear();
		GameTest.Run("press End OnGoMain", "wait 0.1");
		Assert.DoesNotContain("ad: interstitial shown", Host.Logs);
		Assert.False(GameInfo.Instance.ForceNoAds);
		Assert.True(UI.Instance.ready.gameObject.activeSelf);
		Assert.True(UI.Instance.fade.gameObject.activeSelf);
		Assert.False(GameController.Instance.IsPlaying());
		Assert.Equal(2, GameInfo.Instance.Star);
		GameTest.Run("wait 1");
		Assert.False(UI.Instance.fade.gameObject.activeSelf);

		// The next run, without the tutorial, and its leaving shows the interstitial again.
		GameTest.Run("press Ready OnPlay", "wait 0.5");
		Assert.True(GameController.Instance.IsPlaying());
		Die();
		GameTest.Run("press End OnGoMain", "wait 0.1");
		Assert.Contains("ad: interstitial shown", Host.Logs);
	}

	[Fact]
	public void PausingWhilePlayingStopsTimeInGrayscaleUntilResumedOrLeftForMain()
	{
		GameTest.Start();
		GameTest.Run("pause");
		Assert.False(UI.Instance.pause.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		GameTest.Play();
		Player player = Player.Instance;
		GrayScale gray = Camera.main.GetComponent<GrayScale>();
		GameTest.Run("wait 1", "pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(UI.Instance.pause.gameObject.activeSelf);
		Assert.Equal(1f, gray.ScaleAmount);
		double percent = player.spline.result.percent;
		// Coming back to the app leaves the pause screen up; its button resumes.
		GameTest.Run("wait 1", "resume", "wait 1");
		Assert.Equal(percent, player.spline.result.percent);
		GameTest.Run("press Pause OnTryAgain", "wait 0.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, gray.ScaleAmount);
		Assert.False(UI.Instance.pause.gameObject.activeSelf);
		Assert.NotEqual(percent, player.spline.result.percent);

		GameTest.Run("pause", "press Pause OnGoMain", "wait 0.1");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(UI.Instance.ready.gameObject.activeSelf);
		Assert.False(GameController.Instance.IsPlaying());
	}

	// Three runs: 1 point, 1 point, then 2 beat the best, the average and the previous score.
	[Theory]
	[InlineData(null, "NewBest", "AboveAverage")]
	[InlineData("HIGH_SCORE", "NewBestRainbowText", "NewBest")]
	[InlineData("ABOVE_AVERAGE_ABOVE_PREVIOUS", "AboveAverage", "NewBestRainbowText")]
	public void BeatingTheBestOrTheAverageShowsTheAlertsOfTheCohort(string cohort, string shown, string hidden)
	{
		GameTest.Start(cohort);
		GameTest.Play();
		for (int run = 1; run <= 2; run++)
		{
			Until(() => GameInfo.Instance.Score == 1);
			Die();
			GameTest.Run("press End OnTryAgain", "wait 0.1");
		}
		Until(() => GameInfo.Instance.Score == 2);
		GameTest.Run("wait 1.1");
		Assert.True(Showing(shown));
		Assert.False(Showing(hidden));
		Assert.Equal(cohort == "ABOVE_AVERAGE_ABOVE_PREVIOUS", Showing("AbovePrevious"));
	}
}
