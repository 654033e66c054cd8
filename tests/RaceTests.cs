using System.Linq;
using UnityEngine;
using Xunit;

// Race mode against the AI rivals: the race itself, its ranking and goal line, and what follows.
public class RaceTests
{
	// The saved race stage from the ready screen (the rivals draw from seed 0), then, unless
	// told not to, its start past the first play's tutorial.
	static RaceManager StartRace(int stage = 1, bool run = true)
	{
		GameTest.Start();
		PlayerPrefs.SetInt("RACE_LAST_STAGE", stage);
		Random.InitState(0);
		GameTest.Run("press Ready OnRace 1", "wait 1");
		if (run)
			Run();
		return RaceManager.Instance;
	}

	static void Run()
	{
		GameTest.Run("press ChallengeReady OnStart", "wait 0.5", "press Tutorial OnOk", "wait 1");
	}

	static bool Shown(Component screen)
	{
		return screen.gameObject.activeSelf;
	}

	[Fact]
	public void RaceRunInTheDashLaneIsWonAndNextStageStartsRace2()
	{
		RaceManager race = StartRace(1, false);
		// Race 1's table: one rival of grade 1 and two of grade 2, on lanes apart.
		Assert.Equal(new[] { 1, 2, 2 }, race.aiList.Select(ai => ai.grade).OrderBy(g => g));
		Assert.Equal(new[] { -2f, 2f, 2f }, race.aiList.Select(ai => ai.ball.transform.localPosition.x).OrderBy(x => x));
		Run();
		// The player starts on the road before the rivals' first map, so last.
		Assert.Equal(4, Player.Instance.Rank);

		GameTest.Run("drag 120", "wait 15");
		// Ranks are the places by progress, shown on each rival and in the HUD.
		Assert.Equal(new[] { 1, 2, 3, 4 }, race.aiList.Select(ai => ai.Rank).Append(Player.Instance.Rank).OrderBy(r => r));
		Assert.All(race.aiList, ai => Assert.Equal(race.curInfo.MakeRankString(ai.Rank), ai.textRank.text));
		Assert.Equal(race.curInfo.GetThString(Player.Instance.Rank), UI.Instance.ingame.raceTh.text);
		float progress = Player.Instance.GetCurrentRaceProgress() / 3f;
		Assert.Equal(-250f + 500f * progress, UI.Instance.ingame.raceCurrentPos.rectTransform.localPosition.x, 0);

		GameTest.Run("wait 17");
		Assert.Equal(1, Player.Instance.Rank);
		Assert.True(Shown(UI.Instance.challengeComplete) && UI.Instance.challengeComplete.panelRaceComplete.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("RACE_1"));
		Assert.Equal(2, PlayerPrefs.GetInt("RACE_LAST_STAGE"));

		GameTest.Run("press ChallengeComplete OnNextStage", "wait 3");
		Assert.True(Shown(UI.Instance.challengeReady));
		Assert.Equal(2, RaceManager.Instance.curStageId);
		Assert.Equal(3, Object.FindObjectsOfType<AI>().Length);
	}

	[Fact]
	public void RaceRunInTheMiddleLaneIsLostAtTheGoalLineAndTryAgainRestartsIt()
	{
		RaceManager race = StartRace();
		// The rivals turn at each guide, into the right lane's dash pads too.
		bool rivalDashed = false;
		for (int i = 0; i < 32; i++)
		{
			GameTest.Run("wait 1");
			rivalDashed |= race.aiList.Any(ai => ai.spline.followSpeed > 13f);
		}
		Assert.True(rivalDashed);
		Assert.True(Player.Instance.IsLive);
		Assert.True(Player.Instance.Rank > 1);
		Assert.True(Shown(UI.Instance.challengeFail) && UI.Instance.challengeFail.textRaceRank.gameObject.activeSelf);
		Assert.Equal(Player.Instance.Rank.ToString(), UI.Instance.challengeFail.textRaceRank.text);
		// No revive is offered, so no countdown runs out on its button.
		Assert.True(UI.Instance.challengeFail.btnRevive.interactable);
		Assert.Equal(0, PlayerPrefs.GetInt("RACE_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("RACE_LAST_STAGE"));

		// Tap to continue offers the race panel: this track, try again or skip it.
		GameTest.Run("press ChallengeFail OnTapToContinue");
		UIChallengeComplete panel = UI.Instance.challengeComplete;
		Assert.True(Shown(panel) && panel.panelRaceFailOnComplete.activeSelf && !panel.panelRaceComplete.activeSelf && panel.raceSkipTrack.activeSelf);
		Assert.Equal("Track 1", panel.raceTrack.text);

		GameTest.Run("press ChallengeComplete OnTryAgain", "wait 3");
		Assert.True(Shown(UI.Instance.challengeReady));
		Assert.Equal(1, RaceManager.Instance.curStageId);
		Assert.Equal(3, Object.FindObjectsOfType<AI>().Length);
	}

	[Fact]
	public void PlayerDeathStopsTheRivalsAndReviveRestartsOnlyTheLivingOnes()
	{
		RaceManager race = StartRace();
		// The left lane's first ball is yellow.
		GameTest.Run("drag -120", "wait 3");
		Assert.False(Player.Instance.IsLive);
		Assert.All(race.aiList, ai => Assert.Equal(0f, ai.spline.followSpeed));
		Assert.Contains(race.aiList, ai => !ai.IsLive);

		GameTest.Run("press ChallengeFail OnRevive", "wait 0.5");
		Assert.True(Player.Instance.IsLive);
		Assert.All(race.aiList, ai => Assert.Equal(ai.IsLive, ai.spline.followSpeed > 0f));
	}

	[Theory]
	[InlineData(1, 2)]
	[InlineData(30, 30)]
	public void SkipTrackByVideoClearsTheStageAndStartsTheNextUpToTheLast(int stage, int next)
	{
		StartRace(stage);
		GameTest.Run("drag -120", "wait 3", "press ChallengeFail OnTapToContinue");
		Assert.True(UI.Instance.challengeComplete.raceSkipTrack.activeSelf);

		GameTest.Run("press ChallengeComplete OnSkipTrack", "wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("RACE_" + stage));
		Assert.Equal(next, PlayerPrefs.GetInt("RACE_LAST_STAGE"));
		Assert.True(Shown(UI.Instance.challengeReady));
		Assert.Equal(next, RaceManager.Instance.curStageId);
	}

	[Fact]
	public void ChallengeMapRaceGoesBackToTheMapWithTheRivalsCleared()
	{
		GameTest.Start("ADD_RACE_IN_CHALLENGE");
		Random.InitState(0);
		// The race map's third button is race 1.
		GameTest.Run("press Ready OnChallenge", "press ChallengeMapRaceButton3 OnSelect", "press ChallengeMapStartPopup OnYes", "wait 1");
		Assert.Equal(GameMode.RACE, GameLogic.gameMode);
		Assert.Equal(3, RaceManager.Instance.aiList.Count);

		Run();
		GameTest.Run("drag -120", "wait 3");
		GameTest.Run("press ChallengeFail OnTapToContinue", "wait 3");
		Assert.True(Shown(UI.Instance.ready) && Shown(UI.Instance.challengeMap_Race));
		Assert.Empty(Object.FindObjectsOfType<AI>());
		Assert.Empty(RaceManager.Instance.aiList);
	}
}
