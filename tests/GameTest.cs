using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a fresh install: saved values cleared, the game's static state and the
/// leaderboard at their launch values, the cohort chosen, and the example's scene built. Commands are the example's.
/// </summary>
static class GameTest
{
	public static void Start(string cohort = null)
	{
		Environment.SetEnvironmentVariable("PLAYER_COHORT", cohort);
		PlayerPrefs.DeleteAll();
		GameController.bBeginImmediately = false;
		GameController.bBeginRaceImmediately = false;
		GameController.bShowChallenge = false;
		GameStateReady.bShowFade = false;
		GameLogic.gameMode = GameMode.ENDLESS;
		GameInfo.TryChallengeCounter = 0;
		GameInfo.PlayCount = 0;
		UIChallenge.prevStageId = 0;
		UIChallenge.curChallengeIndex = 0;
		StageModeManager.bClearLastGame = false;
		// A coin cohort scales TailManager's static prices by ten, once: undo that.
		FieldInfo coinPrices = typeof(TailManager).GetField("bInitedCoinMode", BindingFlags.NonPublic | BindingFlags.Static);
		if ((bool)coinPrices.GetValue(null))
			foreach (SkinTable row in ((Dictionary<int, SkinTable>)typeof(TailManager).GetField("table", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Values)
				row.value /= 10;
		coinPrices.SetValue(null, false);
		Social.Scores.Clear();
		Host.Echo = false;
		Host.Logs.Clear();
		Commands.Start();
	}

	/// <summary>Runs each command and returns all they printed.</summary>
	public static string Run(params string[] lines)
	{
		StringBuilder output = new StringBuilder();
		foreach (string line in lines)
			output.AppendLine(Commands.Run(line));
		return output.ToString();
	}

	/// <summary>Endless play from the ready screen, past the first run's tutorial.</summary>
	public static void Play()
	{
		Run("press Ready OnPlay", "wait 0.5", "press Tutorial OnOk", "wait 0.5");
	}
}
