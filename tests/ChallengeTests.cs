using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The challenge map and list, the classic, speed, word and two-track challenges, stage mode, and a
// challenge's fail screen with its revives.
public class ChallengeTests
{
	static UI Ui { get { return UI.Instance; } }
	static GameInfo Info { get { return GameInfo.Instance; } }

	// The ready panel's tap, then the first run's tutorial.
	static void Go()
	{
		GameTest.Run("wait 0.5", "press ChallengeReady OnStart", "wait 0.5", "press Tutorial OnOk", "wait 0.6");
	}

	// A stage of the challenge list: its button, the popup's yes, then play.
	static void PlayFromList(string button)
	{
		GameTest.Run("press Ready OnChallengeList", "wait 0.5", "press " + button + " OnSelect", "wait 0.5", "press ChallengeStartPopup OnYes");
		Go();
	}

	// A stage of the challenge map, through its start popup.
	static void PlayFromMap(int button)
	{
		GameTest.Run("press Ready OnChallenge", "wait 0.5", "press ChallengeMapButton" + button + " OnSelect", "wait 0.5", "press ChallengeMapStartPopup OnYes");
		Go();
	}

	// Runs frames until done, for at most the given seconds; then whether it is done.
	static bool Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++)
			Host.Step();
		return done();
	}

	static bool Completed()
	{
		return Ui.challengeComplete.gameObject.activeSelf;
	}

	static bool Failed()
	{
		return Ui.challengeFail.gameObject.activeSelf;
	}

	[Fact]
	public void ClassicFromTheMapIsClearedAndTheMapMovesOn()
	{
		GameTest.Start();
		GameTest.Run("press Ready OnChallenge", "wait 0.5");
		Assert.Same(Ui.challengeMap.buttons[0], Ui.challengeMap.GetCurrentStageButton());
		Assert.False(Ui.challengeMap.buttons[0].imgCleared.activeSelf);

		GameTest.Run("press ChallengeMap OnPlay", "wait 0.5");
		Assert.False(Ui.challengeMap.gameObject.activeSelf);
		Assert.False(Ui.ready.gameObject.activeSelf);
		Assert.Equal("Break 20 red balls", Ui.challengeReady.textDesc.text);
		Go();
		Assert.True(GameController.Instance.IsPlaying());

		Assert.True(Until(Completed, 15f));
		Assert.True(Info.Score >= 20);
		Assert.Equal(1, PlayerPrefs.GetInt("CLASSIC_1", 0));
		Assert.Equal(2, Info.LastChallengeStage);

		// Tap to continue: back to the ready screen with the map, on the next stage (speed 1).
		GameTest.Run("press ChallengeComplete OnTapToContinue", "wait 2");
		Assert.True(GameController.Instance.IsReady());
		Assert.True(Ui.challengeMap.gameObject.activeSelf);
		Assert.True(Ui.challengeMap.buttons[0].imgCleared.activeSelf);
		UIChallengeButton next = Ui.challengeMap.GetCurrentStageButton();
		Assert.Equal(GameMode.SPEED, next.mode);
		Assert.Equal(1, next.stageNumber);
	}

	// Score after the first road: type 1 counts only the red balls (the road's first half), the
	// other types but 4 every ball, type 4 the colour changes (the road's two jump boxes).
	[Theory]
	[InlineData(9, 1)]
	[InlineData(3, 2)]
	[InlineData(4, 0)]
	public void ClassicTypesScoreTheirOwnWay(int stage, int halves)
	{
		GameTest.Start();
		PlayFromList("ClassicButton" + stage);
		Assert.True(Until(() => Player.Instance.Track == 2, 10f));

		int redBalls = 0;
		foreach (Transform t in ClassicManager.Instance.stageList[stage - 1].GetComponentsInChildren<Transform>(true))
			redBalls += t.name == "RedSphere" ? 1 : 0;
		Assert.True(redBalls > 0);
		Assert.Equal(halves == 0 ? 2 : halves * redBalls, (int)Info.Score);
		Assert.True(Player.Instance.IsLive);
	}

	[Fact]
	public void ClassicTimeRunsOutAndAReviveRestartsTheClock()
	{
		GameTest.Start();
		PlayFromList("ClassicButton3");
		Assert.Equal("Score 230 points \nin less than 30s", Ui.challengeReady.textDesc.text);
		GameTest.Run("drag 150");	// the right lane holds no balls

		Assert.True(Until(Failed, 31f));
		Assert.Equal("TIME OVER", Ui.challengeFail.textFail.text);
		Assert.Equal(0, (int)Info.Score);

		GameTest.Run("press ChallengeFail OnRevive", "wait 1");
		Assert.True(GameController.Instance.IsPlaying());
		Assert.Equal("FAIL", Ui.challengeFail.textFail.text);
		Assert.Equal("29", Ui.ingame.challengeSec.text);
	}

	[Fact]
	public void SpeedLapsEndWithTheFinalLap()
	{
		GameTest.Start();
		GameTest.Run("press Ready OnChallenge", "wait 0.5", "press ChallengeMapButton2 OnSelect", "wait 0.5");
		Assert.Equal("Speed 1", Ui.challengeMapStartPopup.title.text);
		Assert.True(Ui.challengeMapStartPopup.raceBtn.activeSelf);
		GameTest.Run("press ChallengeMapStartPopup OnYes");
		Go();

		var laps = new List<string>();
		Assert.True(Until(() =>
		{
			GameObject lap = GameObject.Find("FxLap(Clone)");
			string text = lap != null ? lap.GetComponentInChildren<UnityEngine.UI.Text>().text : null;
			if (text != null && !laps.Contains(text))
				laps.Add(text);
			return Completed();
		}, 35f));
		Assert.Equal(new[] { "1 LAP", "FINAL LAP" }, laps);
		Assert.Equal(1, PlayerPrefs.GetInt("SPEED_1", 0));
	}

	// Beside the dash pads the laps take longer than the limit; a revive adds five seconds.
	[Fact]
	public void SpeedTimeLimitAndAReviveAddsFiveSeconds()
	{
		GameTest.Start();
		PlayFromMap(2);
		GameTest.Run("drag 150");

		Assert.True(Until(Failed, 36f));
		Assert.Equal("TIME OVER", Ui.challengeFail.textFail.text);
		Assert.True(Ui.challengeFail.textPlusSec.gameObject.activeSelf);
		Assert.Equal("0", Ui.ingame.speedSec.text);

		GameTest.Run("press ChallengeFail OnRevive");
		Host.Step();
		Assert.Equal("4", Ui.ingame.speedSec.text);
		Assert.True(Until(Completed, 5f));
	}

	[Fact]
	public void WordLettersAreTakenInAnyOrder()
	{
		GameTest.Start();
		GameTest.Run("press Ready OnChallenge", "wait 0.5", "press ChallengeMapButton3 OnSelect", "wait 0.5");
		Assert.Equal("Word 1", Ui.challengeMapStartPopup.title.text);
		Assert.Equal("RED", Ui.challengeMapStartPopup.wordSubTitle.text);
		GameTest.Run("press ChallengeMapStartPopup OnYes", "wait 0.5");
		Assert.True(Ui.challengeReady.wordPanel.activeSelf);
		Assert.Equal("Complete the word", Ui.challengeReady.textWordDesc.text);
		Go();

		// The road holds the letters last first; the label greys each one gained.
		const string grey = "<color='#4D4D4DFF'>{0}</color>";
		var labels = new List<string> { Ui.ingame.wordText.text };
		Assert.True(Until(() =>
		{
			if (labels[labels.Count - 1] != Ui.ingame.wordText.text)
				labels.Add(Ui.ingame.wordText.text);
			return Completed();
		}, 15f));
		Assert.Equal(new[]
		{
			"RED",
			"RE" + string.Format(grey, "D"),
			"R" + string.Format(grey, "E") + string.Format(grey, "D"),
			string.Format(grey, "R") + string.Format(grey, "E") + string.Format(grey, "D"),
		}, labels);
		Assert.Equal(1, PlayerPrefs.GetInt("WORD_1", 0));
	}

	[Fact]
	public void TwoTrackCompletesPastTheLastSection()
	{
		GameTest.Start();
		PlayFromMap(4);
		Assert.True(Until(Completed, 15f));
		Assert.Equal(TwoTrackManager.Instance.GetStageListLength() + 1, Player.Instance.Track);
		Assert.Equal(1, PlayerPrefs.GetInt("TWOTRACK_1", 0));

		// It goes back to the map by itself.
		GameTest.Run("wait 3.5");
		Assert.True(GameController.Instance.IsReady());
		Assert.True(Ui.challengeMap.gameObject.activeSelf);
	}

	[Fact]
	public void StageModeCarriesTheScoreBetweenClearedLevels()
	{
		GameTest.Start();
		GameTest.Run("press Ready OnStageMode", "wait 0.5", "press Tutorial OnOk", "wait 3");
		Assert.Equal(GameMode.STAGEMODE, GameLogic.gameMode);
		Assert.Equal("1", Ui.ingame.textStageModeFrom.text);
		float progress = Ui.ingame.stageModeProgress.fillAmount;
		Assert.InRange(progress, 0.01f, 0.5f);

		Assert.True(Until(Completed, 15f));
		int score = (int)Info.Score;
		Assert.True(score > 0);
		Assert.Equal(2, StageModeManager.Instance.LastStageId);
		GameTest.Run("wait 3.5");
		Assert.True(Ui.ready.gameObject.activeSelf);

		// The next level starts with the carried score and waits on its tap-to-start panel.
		GameTest.Run("press Ready OnStageMode", "wait 1");
		Assert.Equal(2, StageModeManager.Instance.curStageId);
		Assert.Equal(score, (int)Info.Score);
		Assert.True(Ui.ingame.panelTapToStart.activeSelf);
		Assert.Equal(0f, Player.Instance.spline.followSpeed);
		GameTest.Run("press InGame OnStart", "wait 0.5");
		Assert.False(Ui.ingame.panelTapToStart.activeSelf);
		Assert.True(Player.Instance.spline.followSpeed > 0f);

		// A fail drops the carried score; the level stays.
		GameTest.Run("drag -150", "wait 3");
		Assert.True(Ui.challengeFail.panelStageMode.activeSelf);
		Assert.Equal("Level 2", Ui.challengeFail.textStageModeLevel.text);
		GameTest.Run("press ChallengeFail OnGoMain", "wait 2", "press Ready OnStageMode", "wait 1");
		Assert.Equal(2, StageModeManager.Instance.curStageId);
		Assert.Equal(0, (int)Info.Score);
		Assert.False(Ui.ingame.panelTapToStart.activeSelf);
	}

	// A revive by video, a life or ten coins, once per run; then go main shows the map again.
	[Theory]
	[InlineData("OnRevive", 0, 0)]
	[InlineData("OnReviveByLife", 1, 0)]
	[InlineData("OnReviveByCoin", 0, 10)]
	public void FailRevivesOncePerRunThenGoesBackToTheMap(string revive, int lives, int coins)
	{
		GameTest.Start();
		Info.ReviveLife = lives;
		Info.Coin = coins;
		PlayFromMap(1);
		GameTest.Run("drag -150", "wait 3");	// into the yellow balls
		Assert.True(Failed());
		Assert.True(Ui.challengeFail.panelRevive.activeSelf);

		GameTest.Run("press ChallengeFail " + revive, "wait 1");
		Assert.True(GameController.Instance.IsPlaying());
		Assert.Equal(0, Info.ReviveLife);
		Assert.Equal(0, Info.Coin);
		GameTest.Run("wait 3", "drag -150", "wait 3");
		Assert.True(Failed());
		Assert.False(Ui.challengeFail.panelRevive.activeSelf);

		// The screen blacks out, the scene reloads, and the ready screen fades in with the map.
		GameTest.Run("press ChallengeFail OnGoMain");
		Assert.True(Ui.fade.gameObject.activeSelf);
		GameTest.Run("wait 2");
		Assert.True(GameController.Instance.IsReady());
		Assert.True(Ui.ready.gameObject.activeSelf);
		Assert.True(Ui.challengeMap.gameObject.activeSelf);
		Assert.False(Ui.fade.gameObject.activeSelf);
	}

	[Fact]
	public void ChallengeListShowsCountsAndMarksPagesSeen()
	{
		GameTest.Start();
		PlayerPrefs.SetInt("SPEED_2", 1);	// a saved clear
		Assert.True(Ui.ready.challengeBadge.activeSelf);

		GameTest.Run("press Ready OnChallengeList", "wait 0.5");
		Assert.Equal("0/15", Ui.challenge.challengeList[0].textCount.text);
		Assert.Equal("1/15", Ui.challenge.challengeList[1].textCount.text);
		Assert.Equal(15, PlayerPrefs.GetInt("CLASSICLIST_SHOWED", 0));
		Assert.Equal(0, PlayerPrefs.GetInt("SPEEDLIST_SHOWED", 0));
		Assert.False(Ui.challenge.btnLeft.interactable);

		GameTest.Run("press Challenge OnRight", "wait 0.6", "press Challenge OnRight", "wait 0.6");
		Assert.Equal(15, PlayerPrefs.GetInt("SPEEDLIST_SHOWED", 0));
		Assert.Equal(15, PlayerPrefs.GetInt("WORDMODELIST_SHOWED", 0));
		Assert.True(Ui.challenge.btnLeft.interactable);
		GameTest.Run("press Challenge OnRight", "wait 0.6");
		Assert.False(Ui.challenge.btnRight.interactable);

		// A list stage opens the list's popup; yes leaves the list for the stage's ready panel.
		GameTest.Run("press WordButton2 OnSelect", "wait 0.5");
		Assert.Equal("Word 2", Ui.challengeStartPopup.title.text);
		Assert.Equal("RUN", Ui.challengeStartPopup.wordSubTitle.text);
		GameTest.Run("press ChallengeStartPopup OnYes", "wait 0.5");
		Assert.False(Ui.challenge.gameObject.activeSelf);
		Assert.False(Ui.ready.challengeBadge.activeSelf);
		Assert.Equal("1/45", Ui.ready.textChallengeCount.text);
		Assert.Equal(GameMode.WORD, GameLogic.gameMode);
		Assert.Equal("RUN", Ui.challengeReady.textWordSubTitle.text);
	}
}
