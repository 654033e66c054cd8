/*
 * Dispatches game events to the per-mode manager singleton selected by the static gameMode, and
 * handles ENDLESS itself. Its hubs cover end of track, speed, death, success, start, tap to
 * continue and return to main. GameMode-keyed lookups return stage info, table sizes and clear
 * counts. A mode with no case in a switch is passed over silently: dispatchers do nothing, GetInfo
 * returns null and the counters return 0. The per-run hubs read gameMode at call time, so it has
 * to hold the current mode before they are called.
 */
using UnityEngine;

/// <summary>
/// Values are stored as ints (LastChallengeMode), so the order is kept: 1 is CLASSIC.
/// </summary>
public enum GameMode
{
	ENDLESS,
	CLASSIC,
	SPEED,
	RACE,
	WORD,
	TWOTRACK,
	STAGEMODE,
	STAGE
}

public class GameLogic : MonoSingleton<GameLogic> {
	/// <summary>
	/// Every dispatcher reads this at call time, so a change takes effect on the next call.
	/// </summary>
	public static GameMode gameMode = GameMode.ENDLESS;
	
	public void SetOnEndReached(){
		switch (gameMode) {
			case GameMode.ENDLESS:
				OnEndReachedOnEndless();
				break;
			case GameMode.CLASSIC:
				ClassicManager.Instance.OnEndReached();
				break;
			case GameMode.SPEED:
				SpeedManager.Instance.OnEndReached();
				break;
			case GameMode.RACE:
				RaceManager.Instance.OnEndReached();
				break;
			case GameMode.WORD:
				WordManager.Instance.OnEndReached();
				break;
			case GameMode.TWOTRACK:
				TwoTrackManager.Instance.OnEndReached();
				break;
			case GameMode.STAGEMODE:
				StageModeManager.Instance.OnEndReached();
				break;
		}
	}

	public void SetSpeed(){
		switch (gameMode) {
			case GameMode.ENDLESS:
				SetSpeedOnEndless();
				break;
			case GameMode.CLASSIC:
				ClassicManager.Instance.SetSpeed();
				break;
			case GameMode.SPEED:
				// SPEED, RACE and WORD clear the player's speed-up sequence before their manager
				// sets the speed; the other modes leave it running.
				Player.Instance.ClearSpeedUpSeq();
				SpeedManager.Instance.SetSpeed();
				break;
			case GameMode.RACE:
				Player.Instance.ClearSpeedUpSeq();
				RaceManager.Instance.SetSpeed();
				break;
			case GameMode.WORD:
				Player.Instance.ClearSpeedUpSeq();
				WordManager.Instance.SetSpeed();
				break;
			case GameMode.TWOTRACK:
				TwoTrackManager.Instance.SetSpeed();
				break;
			case GameMode.STAGEMODE:
				StageModeManager.Instance.SetSpeed();
				break;
		}
	}

	/// <summary>
	/// Player.Dead runs first in every handled mode. CLASSIC, SPEED, WORD and TWOTRACK then record
	/// their stage in UIChallenge.prevStageId, while RACE and STAGEMODE notify their manager
	/// instead.
	/// </summary>
	public void Dead(bool bShowPlayerSplash = false) {
		switch (gameMode) {
			case GameMode.ENDLESS:
				Player.Instance.Dead(bShowPlayerSplash);
			break;
			case GameMode.CLASSIC:
				Player.Instance.Dead(bShowPlayerSplash);
				UIChallenge.prevStageId = ClassicManager.Instance.curStageId;
				break;
			case GameMode.SPEED:
				Player.Instance.Dead(bShowPlayerSplash);
				UIChallenge.prevStageId = SpeedManager.Instance.curStageId;
				break;
			case GameMode.RACE:
				Player.Instance.Dead(bShowPlayerSplash);
				RaceManager.Instance.OnDead();
				break;
			case GameMode.WORD:
				Player.Instance.Dead(bShowPlayerSplash);
				UIChallenge.prevStageId = WordManager.Instance.curStageId;
				break;
			case GameMode.TWOTRACK:
				Player.Instance.Dead(bShowPlayerSplash);
				UIChallenge.prevStageId = TwoTrackManager.Instance.curStageId;
				break;
			case GameMode.STAGEMODE:
				Player.Instance.Dead(bShowPlayerSplash);
				StageModeManager.Instance.OnDead();
				break;
		}
	}

	/// <summary>
	/// ENDLESS and STAGE have no success check and are ignored here.
	/// </summary>
	public void CheckSuccess() {
		switch (gameMode) {
			case GameMode.CLASSIC:
				ClassicManager.Instance.CheckSuccess();
				break;
			case GameMode.SPEED:
				SpeedManager.Instance.CheckSuccess();
				break;
			case GameMode.RACE:
				RaceManager.Instance.CheckSuccess();
				break;
			case GameMode.WORD:
				WordManager.Instance.CheckSuccess();
				break;
			case GameMode.TWOTRACK:
				TwoTrackManager.Instance.CheckSuccess();
				break;
			case GameMode.STAGEMODE:
				StageModeManager.Instance.CheckSuccess();
				break;
		}
	}

	/// <summary>
	/// Endless play hooks OnSplineStop to the spline's end event instead of delegating to a
	/// manager.
	/// </summary>
	public void OnEndReachedOnEndless() {
		Player.Instance.spline.onEndReached += OnSplineStop;
	}

	/// <summary>
	/// Acts only when the player's Track is 0. The next map is generated and assigned as the
	/// spline's computer before Restart, so the restart runs on the new map. The level, track
	/// display and minimap are updated after that.
	/// </summary>
	private void OnSplineStop() {
		if (Player.Instance.Track == 0) {
			dcUtil.Log("spline.onEndReached");

			StageManager.Instance.Generate(1, 0f);
			Player.Instance.spline.computer = StageManager.Instance.GetNextMap();
			Player.Instance.spline.Restart();
			Player.Instance.LevelUp();
			UI.Instance.ingame.ShowTrack();
			var map = Player.Instance.spline.computer.GetComponent<Map>();
			if (map)
				map.SetMiniMap();
		}
	}
	
	/// <summary>
	/// After a continue the player keeps the current speed instead of being reset to normal.
	/// </summary>
	public void SetSpeedOnEndless() {
		if (!Player.Instance.UsedContinue) {
			Player.Instance.SetNormalSpeed();
		} else {
			Player.Instance.SetCurrentSpeed();
		}
	}

	/// <summary>
	/// Returns null for ENDLESS, STAGEMODE and STAGE.
	/// </summary>
	public ChallengeInfo GetInfo(GameMode mode, int id) {
		switch (mode) {
			case GameMode.CLASSIC:
				return ClassicManager.Instance.GetInfo(id);
			case GameMode.SPEED:
				return SpeedManager.Instance.GetInfo(id);
			case GameMode.RACE:
				return RaceManager.Instance.GetInfo(id);
			case GameMode.WORD:
				 return WordManager.Instance.GetInfo(id);
			case GameMode.TWOTRACK:
				return TwoTrackManager.Instance.GetInfo(id);
			default:
				return null;
		}
	}

	public void StartMission(GameMode mode, int id) {
		switch (mode) {
			case GameMode.CLASSIC:
				ClassicManager.Instance.StartMission(id);
				break;
			case GameMode.SPEED:
				SpeedManager.Instance.StartMission(id);
				break;
			case GameMode.RACE:
				RaceManager.Instance.StartMission(id);
				break;
			case GameMode.WORD:
				WordManager.Instance.StartMission(id);
				break;
			case GameMode.TWOTRACK:
				TwoTrackManager.Instance.StartMission(id);
				break;
		}
	}

	/// <summary>
	/// Starts the stage selected on the challenge map, then copies LastChallengeStage into
	/// StageManager.challengeLastStage, which the challenge log events use for their GameAnalytics
	/// progression names.
	/// </summary>
	public void LoadCurrentMission() {
		UIChallengeButton curStageButton = UI.Instance.challengeMap.GetCurrentStageButton();
		GameMode mode = curStageButton.mode;
		int stageNumber = curStageButton.stageNumber;
		ChallengeInfo info = Instance.GetInfo(mode, stageNumber);

		Instance.StartMission(mode, stageNumber);
		
		StageManager.Instance.challengeLastStage = GameInfo.Instance.LastChallengeStage;
	}

	/// <summary>
	/// Hides the ready screen and shows the challenge intro, with WORD stages also showing their
	/// subtitle. Relies on GetInfo returning an object for the button's mode.
	/// </summary>
	public void StartCurrentMission() {
		UIChallengeButton curStageButton = UI.Instance.challengeMap.GetCurrentStageButton();
		GameMode mode = curStageButton.mode;
		int stageNumber = curStageButton.stageNumber;
		ChallengeInfo info = Instance.GetInfo(mode, stageNumber);

		UI.Instance.ready.gameObject.SetActive(false);
		switch (mode) {
			case GameMode.WORD:
				UI.Instance.challengeReady.ShowWordInfo(info.GetSubTitle(), info.GetDesc());
				break;
			default:
				UI.Instance.challengeReady.Show(info.GetDesc());
				break;
		}
		
	}

	public void OnStart(){
		switch (gameMode) {
			case GameMode.CLASSIC:
				ClassicManager.Instance.OnStart();
				break;
			case GameMode.SPEED:
				SpeedManager.Instance.OnStart();
				break;
			case GameMode.RACE:
				RaceManager.Instance.OnStart();
				break;
			case GameMode.WORD:
				WordManager.Instance.OnStart();
				break;
			case GameMode.TWOTRACK:
				TwoTrackManager.Instance.OnStart();
				break;
		}
	}

	/// <summary>
	/// ENDLESS ignores the tap, RACE handles it itself, and every other mode goes straight to
	/// OnGoMain.
	/// </summary>
	public void OnTapToContinue() {
		dcUtil.Log("GameLogic.OnTapToContinue");
		
		switch (gameMode) {
			case GameMode.ENDLESS: // Nothing to do
				break;
			case GameMode.RACE:
				RaceManager.Instance.OnTapToContinue();
				break;
			default:
				OnGoMain();
				break;
		}
	}
	
	public void OnGoMain() {
		switch (gameMode) {
			case GameMode.CLASSIC:
				ClassicManager.Instance.OnGoMain();
				break;
			case GameMode.SPEED:
				SpeedManager.Instance.OnGoMain();
				break;
			case GameMode.RACE:
				RaceManager.Instance.OnGoMain();
				break;
			case GameMode.WORD:
				WordManager.Instance.OnGoMain();
				break;
			case GameMode.TWOTRACK:
				TwoTrackManager.Instance.OnGoMain();
				break;
			case GameMode.STAGEMODE:
				StageModeManager.Instance.OnGoMain();
				break;
		}
	}

	public int GetTableCount(GameMode mode) {
		switch (mode) {
			case GameMode.CLASSIC:
				return ClassicManager.Instance.GetTableCount();
			case GameMode.SPEED:
				return SpeedManager.Instance.GetTableCount();
			case GameMode.RACE:
				return RaceManager.Instance.GetTableCount();
			case GameMode.WORD:
				return WordManager.Instance.GetTableCount();
			case GameMode.TWOTRACK:
				return TwoTrackManager.Instance.GetTableCount();
			case GameMode.STAGEMODE:
				return StageModeManager.Instance.GetTableCount();
		}
		return 0;
	}

	public int GetClearCount(GameMode mode) {
		switch (mode) {
			case GameMode.CLASSIC:
				return ClassicManager.Instance.GetClearCount();
			case GameMode.SPEED:
				return SpeedManager.Instance.GetClearCount();
			case GameMode.RACE:
				return RaceManager.Instance.GetClearCount();
			case GameMode.WORD:
				return WordManager.Instance.GetClearCount();
			case GameMode.TWOTRACK:
				return TwoTrackManager.Instance.GetClearCount();
			case GameMode.STAGEMODE:
				return StageModeManager.Instance.GetClearCount();
		}
		return 0;
	}

	/// <summary>
	/// Only CLASSIC, SPEED and WORD count toward these challenge totals; RACE, TWOTRACK and
	/// STAGEMODE are left out.
	/// </summary>
	public int GetChallengeTableCount() {
		int sum = 0;
		sum += ClassicManager.Instance.GetTableCount();
		sum += SpeedManager.Instance.GetTableCount();
		sum += WordManager.Instance.GetTableCount();
		return sum;
	}

	public int GetChallengeClearCount() {
		int sum = 0;
		sum += ClassicManager.Instance.GetClearCount();
		sum += SpeedManager.Instance.GetClearCount();
		sum += WordManager.Instance.GetClearCount();
		return sum;
	}

	/// <summary>
	/// Checks the same three modes in order and stops at the first that has a new stage.
	/// </summary>
	public bool HasNewChallenge() {
		if (ClassicManager.Instance.HasNewStage())
			return true;
		if (SpeedManager.Instance.HasNewStage())
			return true;
		if (WordManager.Instance.HasNewStage())
			return true;
		return false;
	}
 /// <summary>
 /// RACE and TWOTRACK use fixed widths from their managers, and every other mode asks Player.
 /// </summary>
 public float GetRoadWidth() {
		switch (gameMode) {
			default:
				return Player.GetRoadWidth();
			case GameMode.RACE:
				return RaceManager.RoadWidth;
			case GameMode.TWOTRACK:
				return TwoTrackManager.RoadWidth;
		}
	}
}
