/*
 * Holds the game's global player data and analytics helpers in one singleton. Most counters and
 * settings are properties backed by PlayerPrefs. The best score and best track are loaded into
 * memory in Start and written back only when beaten. During an endless run, IncreaseScore compares
 * the running Score against the best, average and previous scores to queue in-game banners.
 * UpdateBestScore then records the finished run into the average history and PreviousScore. Static
 * LogEvent helpers format event names and send them to dcUtil, Facebook and GameAnalytics, and a
 * popup list lets the newest MsgBox be closed first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
using Facebook.Unity;
using DG.Tweening;

public class GameInfo : MonoSingleton<GameInfo> {
	public bool dontLoadMap;	// 모드패스
	/* AV에서 올린 데이터타입은 전역변수로 다 설정해놓았다. */
	public const string STAT_REACHPOINT = "REACHPOINT";
	public const string STAT_PLAYGAMES = "PLAYGAMES";
	public const string STAT_CLEARCLASSIC = "CLEARCLASSIC";
	public const string STAT_PLAYDAYS = "PLAYDAYS";
	public const string STAT_PLAYDAYSTIMESTAMP = "PLAYDAYS_TIMESTAMP";
	public const string STAT_USEREVIVE = "USEREVIVE";
	public const string STAT_UNLOCKSKIN = "UNLOCKSKIN";
	public const string STAT_CLEARSPEED = "CLEARSPEED";
	public ArrayList popupList;				// 팝업들(백버튼, 천천히 버튼 시 사용)
	/// <summary>
	/// Properties like this one read and write PlayerPrefs on every access, so the value survives
	/// restarts and there is no in-memory copy to keep in sync.
	/// </summary>
	public int Star {
		get { return PlayerPrefs.GetInt("Star", 0); }
		set { PlayerPrefs.SetInt("Star", value); }
	}

	public int ReviveLife {
		get { return PlayerPrefs.GetInt("ReviveLife", 0); }
		set { PlayerPrefs.SetInt("ReviveLife", value); }
	}
	
	public int Coin {
		get { return PlayerPrefs.GetInt("Coin", 0); }
		set { PlayerPrefs.SetInt("Coin", value); }
	}
	
	/// <summary>
	/// Static and not stored in PlayerPrefs, unlike the properties above, so it starts at zero on
	/// each launch.
	/// </summary>
	public static int PlayCount { get; set; }			// 플레이횟수(몇번 플레이했는가 : 광고용)
	public static int TryChallengeCounter { get; set; }	// 광고를 보지 않고 도전하기를 극복하여 다시 광고를 표시하기 위해 사용
	public float Score { get; set; }					// 플레이중 즉시 획득 점수
	/// <summary>
	/// Loaded from PlayerPrefs in Start and written back by UpdateBestScore; assigning it anywhere
	/// else does not persist the value by itself.
	/// </summary>
	public int BestScore { get; set; }					// 장애물 최고점
	public bool NewBest { get; set; }					// 새로 갱신했나?
	public int BestTrack { get; set; }					// 달린 최고 트랙수
	public bool NewBestTrack { get; set; }				// 새로 갱신했나?
	/// <summary>
	/// Set at the end of each run by UpdateBestScore, so during a run IncreaseScore compares
	/// against the run before.
	/// </summary>
	public int PreviousScore {							// 바로 이전 스코어
		get { return PlayerPrefs.GetInt("PreviousScore", 0); }
		set { PlayerPrefs.SetInt("PreviousScore", value); }
	}
	public int AverageScoreIndex {							// 평균점수 인덱스
		get { return PlayerPrefs.GetInt("AverageScoreIndex", 0); }
		set { PlayerPrefs.SetInt("AverageScoreIndex", value); }
	}
	/// <summary>
	/// Set only by CalcAverageScore, so it stays 0 until at least two scores are stored, and while
	/// it is 0 the above-average banner is skipped.
	/// </summary>
	public int AverageScore { get; set; }				// 평균 점수
	public int RaceLevel {								// 가장 마지막으로 승인된 레벨 값
		get { return PlayerPrefs.GetInt("RaceLevel", 1); }
		set { PlayerPrefs.SetInt("RaceLevel", value); }
	}
	public int RacePlayCount {							// 레이스 모드에서 플레이 누적된 개수
		get { return PlayerPrefs.GetInt("RacePlayCount", 0); }
		set { PlayerPrefs.SetInt("RacePlayCount", value); }
	}
	/// <summary>
	/// Stored as 1 or 0, and reads as on when the key is missing.
	/// </summary>
	public bool UseVibrate {
		get { return PlayerPrefs.GetInt("UseVibrate", 1) == 1 ? true : false; }
		set { PlayerPrefs.SetInt("UseVibrate", value ? 1 : 0); }
	}
	
	public bool UseSound {
		get { return PlayerPrefs.GetInt("UseSound", 1) == 1 ? true : false; }
		set { PlayerPrefs.SetInt("UseSound", value ? 1 : 0); }
	}
	public bool PurchaseNoAds {
		get { return PlayerPrefs.GetInt("PurchaseNoAds", 0) == 1 ? true : false; }
		set { PlayerPrefs.SetInt("PurchaseNoAds", value ? 1 : 0); }
	}
	public bool ForceAds { get; set; }
	public bool ForceNoAds { get; set; }
	public static bool ShowBanner = true;
	/// <summary>
	/// Saved as the enum's int value, so reordering GameMode would change which mode a saved value
	/// maps to. Defaults to CLASSIC.
	/// </summary>
	public GameMode LastChallengeMode {
		get { return (GameMode) PlayerPrefs.GetInt("LastChallengeMode", (int)GameMode.CLASSIC); }
		set { PlayerPrefs.SetInt("LastChallengeMode", (int)value); }
	}
	public int LastChallengeStage {
		get { return PlayerPrefs.GetInt("LastChallengeStage", 1); }
		// Clamps to the number of stage buttons on the challenge map: with 12 buttons, a value of
		// 15 is stored as 12. UI.Instance.challengeMap must therefore exist when this is set.
		// Values below 1 are stored as given.
		set {
			if (value > UI.Instance.challengeMap.buttons.Length)
				PlayerPrefs.SetInt("LastChallengeStage", UI.Instance.challengeMap.buttons.Length);
			else
				PlayerPrefs.SetInt("LastChallengeStage", value);
		}
	}
	public int LastPlayedChallengeStage { get; set; }

	public bool IsGdprApplicable { get; set; }

	public static bool IsShowWheelOfFortune { get; set; }

	public static bool bUseCoin { get; set; }

	public bool UseChallengeMap {
		get {
			return true;
		}
	}

	// Use this for initialization
	void Start () {
		BestScore = PlayerPrefs.GetInt("BestScore", 0);
		NewBest = false;
		BestTrack = PlayerPrefs.GetInt("BestTrack", 0);
		NewBestTrack = false;
		
		popupList = new ArrayList();
		ForceAds = false;
		ForceNoAds = false;

		// Treated as not applicable until the asynchronous callback reports otherwise.
		IsGdprApplicable = false;
		VoodooSauce.RequestGdprApplicability(bApplicable => {
			IsGdprApplicable = bApplicable;
		});
		
		// 평균 점수 산출
		CalcAverageScore();
		
		
		// Coin features are switched on only for these four cohorts, and for them the skin price
		// table is reinitialized for coin mode.
		if (VoodooSauce.GetPlayerCohort() == "ADD_COLLECTABLE COINS(MOVEMENT)" || 
			VoodooSauce.GetPlayerCohort() == "ADD_COLLECTABLE COINS(STOP)" ||
			VoodooSauce.GetPlayerCohort() == "REDO_IAP_SHOP" ||
			VoodooSauce.GetPlayerCohort() == "ADD_WHEEL_OF_FORTUNE")		// 코인기능 켜져 있으면
		{
			bUseCoin = true;
			TailManager.Instance.InitTablePriceForCoinMode();
		}
		else
			bUseCoin = false;
	}

	public void UpdateBestScore() {
		// Score is truncated to int before comparing, so 99.9 against a best of 99 is not a new
		// best.
		if ((int)Score > BestScore) {
			BestScore = (int)Score;
			PlayerPrefs.SetInt("BestScore", BestScore);
			NewBest = true;
		}
		// 인게임 화면 표기용
		PushAverageScore((int)Score);
		PreviousScore = (int)Score;
	}

	public void IncreaseScore(float score) {
		Score += score;
		// Banners run only in ENDLESS, and each check that passes queues its banner 0.5 s after
		// the previous one. With best 100, average 80, previous 50 and Score 95, the rainbow shows
		// at 0 s, above-average at 0.5 s and above-previous at 1 s. A threshold of 0 skips its
		// check, and the checks run on every call while they hold, not just at the crossing.
		if (GameLogic.gameMode == GameMode.ENDLESS) {
			float delayTime = 0.0f;
			// New best and near-best (over 90 percent of best) exclude each other, and new best is
			// checked first.
			if (BestScore > 0 && Score > BestScore) {
				var seq = DOTween.Sequence();
				seq.AppendInterval(delayTime);
				seq.AppendCallback(()=>{
					UI.Instance.ingame.ShowNewBest();
				});
				delayTime += 0.5f;
			} else if (BestScore > 0 && Score > BestScore*0.9f) {
				var seq = DOTween.Sequence();
				seq.AppendInterval(delayTime);
				seq.AppendCallback(()=>{
					UI.Instance.ingame.ShowNewBestRainbow();
				});
				delayTime += 0.5f;
			}
			
			if (AverageScore > 0 && Score > AverageScore) {
				var seq = DOTween.Sequence();
				seq.AppendInterval(delayTime);
				seq.AppendCallback(()=>{
					UI.Instance.ingame.ShowAboveAverage();
				});
				delayTime += 0.5f;
			}
			
			if (PreviousScore > 0 && Score > PreviousScore) {
				var seq = DOTween.Sequence();
				seq.AppendInterval(delayTime);
				seq.AppendCallback(()=>{
					UI.Instance.ingame.ShowAbovePrevious();
				});
				delayTime += 0.5f;
			}
			
			UI.Instance.ready.CheckNewSkinIngame();
		}
	}

	public void UpdateBestTrack() {
		int curTrack = Player.Instance.Track;
		if (curTrack > BestTrack) {
			BestTrack = curTrack;
			PlayerPrefs.SetInt("BestTrack", BestTrack);
			NewBestTrack = true;
		}
	}
	
	/// <summary>
	/// Averages the stored scores AverageScore1 to AverageScoreN with integer division, so 10 and
	/// 25 give 17. With fewer than two entries, AverageScore keeps its previous value.
	/// </summary>
	public void CalcAverageScore() {
		if (AverageScoreIndex < 2)		// 2개는 쌓여야 평균을 쓴다
			return;
			
		int sum = 0;
		for(int i = 0; i < AverageScoreIndex; i++) {
			sum += PlayerPrefs.GetInt(string.Format("AverageScore{0}", i + 1), 0);
		}
		
		AverageScore = sum / AverageScoreIndex;
	}
	
	/// <summary>
	/// Keys are 1-based: with index 3 the score goes to AverageScore4 and the index becomes 4.
	/// Entries are never removed here, so the average covers every stored run.
	/// </summary>
	public void PushAverageScore(int score) {
		PlayerPrefs.SetInt(string.Format("AverageScore{0}", AverageScoreIndex + 1), score);
		AverageScoreIndex++;
	}
	
	/// <summary>
	/// Only moves the stage forward, and the setter still clamps it to the map's button count.
	/// </summary>
	public void UpdateLastChallengeStage(int stageId) {
		if (LastChallengeStage < stageId)
			LastChallengeStage = stageId;
	}

	/// <summary>
	/// Always forwards to dcUtil; the Facebook event is only sent after FB has initialized, with
	/// the app version attached as its description.
	/// </summary>
	public static void LogEvent(string name) {
		dcUtil.Log(name);
		if (!FB.IsInitialized)
			return;

		var dic = new Dictionary<string, object>(); 
		dic["Description"] = Application.version;
		FB.LogAppEvent(name, null, dic);
	}

	/// <summary>
	/// Buckets a score into a named range: 45 gives POINT_00040_00060, and 10 gives
	/// POINT_00000_00020 because no section matches. From 300 up it steps by hundreds, so 1234
	/// gives POINT_01200_01300.
	/// </summary>
	public static void LogEventGetPoint(int point) {
		int[] sections = {20, 40, 60, 80, 100, 120, 150, 200, 250, 300};
		int pointMin = 0;
		int pointMax = sections[0];
		if (point < 300) {
			for (int i = 0; i < sections.Length - 1; i++) {
				if (sections[i] <= point && sections[i + 1] > point) {
					pointMin = sections[i];
					pointMax = sections[i + 1];
					break;
				}
			}

			if (point > sections[sections.Length - 1]) {
				pointMin = sections[sections.Length - 1];
				pointMax = 0;
			}
		} else {
			pointMin = point / 100 * 100;
			pointMax = pointMin + 100;
		}

		string name = string.Format("POINT_{0:D5}_{1:D5}", pointMin, pointMax);
		LogEvent(name);
	}
	
	/// <summary>
	/// Sends the raw score both as a ROAD_ event and as a GameAnalytics Complete progression named
	/// ENDLESS_ plus the score.
	/// </summary>
	public static void LogEventRoadScore(int score) {
		string name = string.Format("ROAD_{0:D4}", score);
		LogEvent(name);
		
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, string.Format("ENDLESS_{0}", score));
	}
	
	public static void LogEventRevive(int track) {
		string name = string.Format("REVIVE_ROAD{0:D4}", track);
		LogEvent(name);
	}
	
	public static void LogEventRevive() {
		LogEvent("REVIVE");
	}
	
	public static void LogEventChallengeBegin(string modeName, int stageId) {
		string name = string.Format("{0}_{1:D3}_BEGIN", modeName, stageId);
		LogEvent(name);
		
		// The progression name uses StageManager.challengeLastStage, not stageId;
		// LoadCurrentMission fills it from LastChallengeStage.
		dcUtil.Log(string.Format("CHALLENGE_{0}", StageManager.Instance.challengeLastStage));
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, string.Format("CHALLENGE_{0}", StageManager.Instance.challengeLastStage));
	}
	
	public static void LogEventChallengeComplete(string modeName, int stageId) {
		string name = string.Format("{0}_{1:D3}_COMPLETE", modeName, stageId);
		LogEvent(name);
		
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, string.Format("CHALLENGE_{0}", StageManager.Instance.challengeLastStage));
	}
	
	public static void LogEventChallengeFail(string modeName, int stageId) {
		string name = string.Format("{0}_{1:D3}_FAIL", modeName, stageId);
		LogEvent(name);
		
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, string.Format("CHALLENGE_{0}", StageManager.Instance.challengeLastStage));
	}
	
	public static void LogEventChallengeRevive(string modeName, int stageId) {
		string name = string.Format("{0}_{1:D3}_REVIVE", modeName, stageId);
		LogEvent(name);
	}
	
	public static void LogEventRaceSkip(int stageId) {
		string name = string.Format("RACE_SKIP_{0:D3}", stageId);
		LogEvent(name);
	}
	
	public static void LogEventUseSkin() {
		// Only this cohort logs the skin number and name to dcUtil and GameAnalytics; every other
		// player sends just the skin id to GameAnalytics.
		if (VoodooSauce.GetPlayerCohort() == "NEW_SKINS(V3.7)") {
			string name = string.Format("SET_NEWSKINS_{0:D2}_{1}", SkinManager.Instance.curSkinInfo.skinNumber, SkinManager.Instance.curSkinInfo.skinName);
			dcUtil.Log(name);
			
			GameAnalytics.NewDesignEvent(name);
		}
		else {
			GameAnalytics.NewDesignEvent(string.Format("USE_SKIN_{0}", SkinManager.Instance.skinId));
		}
	}

	//------

	public void AddPopup(MsgBox popup) {
		popupList.Add(popup);
	}

	/// <summary>
	/// Closes the most recently added popup first, removing it from the list before calling OnNo.
	/// Returns false on an empty list so the caller can handle the back press another way.
	/// </summary>
	public bool ClosePopup() {
		if (popupList.Count == 0)
			return false;
		MsgBox msgBox = popupList[popupList.Count - 1] as MsgBox;
		popupList.RemoveAt(popupList.Count - 1);
		msgBox.OnNo();
		return true;
	}

	// 성격별 플레이 상황을 업데이트 한다.
	public void IncreaseGameStat(string name, int point = 1) {
		// Adds point to the counter stored under name, starting from 0 when the key is missing.
		var count = PlayerPrefs.GetInt(name, 0);
		count += point;
		PlayerPrefs.SetInt(name, count);
		dcUtil.Log(string.Format("{0}={1}", name, count));
	}
	public void IncreaseGameStatPlayDay() {
		// Counts a play day at most once per local date by comparing the stored date text to
		// today's. On first run the stamp is empty, so it never matches and the day is counted.
		var stamp = PlayerPrefs.GetString(STAT_PLAYDAYSTIMESTAMP, string.Empty);
		var today = DateTime.Now.ToString("MM/dd/yyyy");
		if (stamp.CompareTo(today) == 0)
			return;

		IncreaseGameStat(STAT_PLAYDAYS);
		PlayerPrefs.SetString(STAT_PLAYDAYSTIMESTAMP, today);
		dcUtil.Log(today);
	}
	public bool IsAchievedGameStat(string name, int count) {
		var current = PlayerPrefs.GetInt(name, 0);
		return current >= count;
	}
	public int GetAchieveGameStat(string name) {
		return PlayerPrefs.GetInt(name, 0);
	}
	/// <summary>
	/// Maps achievement type codes to current progress; codes outside 1 to 9 return 0.
	/// </summary>
	public int GetAchieveGameStat(int type) {
		var current = 0;
		switch (type) {
			case 1:
				// Takes the higher of the stored best and the running Score, so progress shows
				// during a run before UpdateBestScore.
				current = BestScore;		// 최고점
				if (current < Score)
					current = (int)Score;
				break;
			case 2:
				current = GetAchieveGameStat(STAT_PLAYGAMES);
				break;
			case 3:
				current = ClassicManager.Instance.GetClearCount();
				break;
			case 4:
				current = GetAchieveGameStat(STAT_PLAYDAYS);
				break;
			case 5:
				current = GetAchieveGameStat(STAT_USEREVIVE);
				break;
			case 6:
				current = GetAchieveGameStat(STAT_UNLOCKSKIN);
				break;
			case 7:
				current = SpeedManager.Instance.GetClearCount();
				break;
			case 8:
				current = RaceManager.Instance.GetClearCount();
				break;
			case 9:		// 캐주얼 냥이 - 일단 4번과 같이 막 몰아서
				current = GetAchieveGameStat(STAT_PLAYDAYS);
				break;
		}
		
		return current;
	}
}


public class ChallengeInfo {
	public virtual string GetDesc() {
		return string.Empty;
	}
	
	public virtual string GetTitle() {
		return string.Empty;
	}
	
	public virtual string GetTitle(int number) {
		return string.Empty;
	}
	
	public virtual string GetSubTitle() {
		return string.Empty;
	}
	
	public virtual bool IsCleared() {
		return false;
	}
}
