/*
 * Runs the two-track challenge for a chosen stage id. TwoTrackTable holds one entry's settings and
 * keeps its cleared flag in PlayerPrefs. StartMission picks the entry and layout, sets goal-line
 * scoring and builds the map, and EndReached rebuilds the same layout at each spline end.
 * CheckSuccess completes the run once Track passes the layout's segment count, and CheckTimer
 * calls Dead when a nonzero time limit runs out. OnComplete marks the entry cleared before
 * returning to the main screen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class TwoTrackTable : ChallengeInfo
{
	/// <summary>
	/// Index 0 is empty; GetDesc always returns index 1, whatever the type.
	/// </summary>
	static public string[] missionDesc = new string[] {   "", 
													"Reach the goal line!",
												};

	public int key;
	public int type;
	public int value;
	public int speed;
	public int time;

	public TwoTrackTable(int _key, int _type, int _value, int _speed, int _time)
	{
		key = _key;
		type = _type;
		value = _value;
		speed = _speed;
		time = _time;
	}

	public override string GetDesc()
	{
		return missionDesc[1];
	}

	public override string GetTitle()
	{
		return string.Format("2Track {0}", key);
	}

	public void OnStart()
	{
		Player.Instance.scoreType = Player.ScoreType.GOALLINE;
	}

	/// <summary>
	/// Passes when the game score reaches value: with value 20, a score of 20 passes.
	/// </summary>
	public bool CheckSuccess()
	{
		if (GameInfo.Instance.Score >= value)
			return true;

		return false;
	}

	public void AsClear()
	{
		PlayerPrefs.SetInt(string.Format("TWOTRACK_{0}", key), 1);
	}

	/// <summary>
	/// An entry counts as cleared only when its key holds exactly 1; unset keys read as 0.
	/// </summary>
	public override bool IsCleared()
	{
		return (PlayerPrefs.GetInt(string.Format("TWOTRACK_{0}", key), 0) == 1) ? true : false;
	}
};

public class TwoTrackManager : MonoSingleton<TwoTrackManager>
{
	/// <summary>
	/// Ids 1 to 15; StartMission uses the entry without a null check, so only these ids can be
	/// started.
	/// </summary>
	static Dictionary<int, TwoTrackTable> table = new Dictionary<int, TwoTrackTable>()
	{
		{1, new TwoTrackTable(1, 1, 20, 70, 0)},
		{2, new TwoTrackTable(2, 2, 20, 70, 0)},
		{3, new TwoTrackTable(3, 3, 230, 70, 25)},
		{4, new TwoTrackTable(4, 4, 10, 75, 0)},
		{5, new TwoTrackTable(5, 1, 15, 75, 0)},
		{6, new TwoTrackTable(6, 2, 100, 75, 0)},
		{7, new TwoTrackTable(7, 3, 170, 80, 30)},
		{8, new TwoTrackTable(8, 4, 11, 80, 0)},
		{9, new TwoTrackTable(9, 1, 30, 80, 0)},
		{10, new TwoTrackTable(10, 2, 250, 80, 0)},
		{11, new TwoTrackTable(11, 3, 190, 80, 30)},
		{12, new TwoTrackTable(12, 4, 12, 80, 0)},
		{13, new TwoTrackTable(13, 1, 20, 80, 0)},
		{14, new TwoTrackTable(14, 2, 170, 80, 0)},
		{15, new TwoTrackTable(15, 3, 150, 70, 35)},
   };

	public StageInfo[] stageList;

	public int curStageId;
	public TwoTrackTable curInfo;
	/// <summary>
	/// Seconds elapsed, counted up by CheckTimer and reset by OnRevive.
	/// </summary>
	float timer;
	public bool bComplete;

	public const float RoadWidth = 1.1f;

	public TwoTrackTable GetInfo(int id)
	{
		if (!table.TryGetValue(id, out TwoTrackTable info))
			return null;

		return info;
	}

	public void StartMission(int id)
	{
		dcUtil.Log(id);
		// Ids above the layout count are ignored; ids below 1 are not checked and must not be
		// passed.
		if (stageList.Length < id)
			return;

		bComplete = false;

		curStageId = id;
		curInfo = GetInfo(id);

		GameLogic.gameMode = GameMode.TWOTRACK;
		// Switches scoring to the goal-line type before the map is built.
		curInfo.OnStart();

		StageManager.Instance.Init();
		StageManager.Instance.GenerateChallengeMap(stageList[id - 1].stageList, 1);
		StageManager.Instance.ChangeOriginSize();

		GameInfo.LogEventChallengeBegin("TWOTRACK", id);
	}

	public void OnStart()
	{
        UI.Instance.challengeReady.gameObject.SetActive(false);
        GameController.Instance.gamestateReady.End();
	}

	public void OnEndReached()
	{
		Player.Instance.spline.onEndReached += EndReached;
	}

	public void EndReached()
	{
		dcUtil.Log("spline.onEndReached");
		// Rebuilds the current stage's layout before switching the follower to StageManager's next
		// map.
		StageManager.Instance.GenerateChallengeMap(stageList[curStageId - 1].stageList, 1);
		Player.Instance.spline.computer = StageManager.Instance.GetNextMap();
		Player.Instance.spline.Restart(0);
		Player.Instance.LevelUp();
	}

	public int GetStageListLength()
	{
		// Needs curStageId to have been set by StartMission.
		return stageList[curStageId - 1].stageList.Length;
	}

	public void SetSpeed()
	{
		if (curInfo != null)
		{
			Player.Instance.SetSpeed(curInfo.speed);
		}
	}

	public void CheckSuccess()
	{
		if (bComplete) return;

		// Success is judged by Track against the segment count, not by TwoTrackTable.CheckSuccess.
		if (curInfo != null && Player.Instance.Track > GetStageListLength())
		{
			Player.Instance.BreakMove(() => 
			{
				var gameController = GameController.Instance;
				gameController.SetGameState(GameController.State.END);
				
				Player.Instance.tail.SetActive(false);
			});

			OnComplete();
		}
	}

	public void CheckTimer()
	{
		if (bComplete) return;

		if (curInfo != null && curInfo.time > 0)
		{
			timer += Time.deltaTime;

			// Shows whole seconds left: time 30 with timer 12.4 shows 17.
			UI.Instance.ingame.challengeSec.text = string.Format("{0}", (int)(curInfo.time - timer));
			if (timer > curInfo.time)
			{
				GameLogic.Instance.Dead();
				UI.Instance.challengeFail.textFail.text = "TIME OVER";
			}
		}
	}

	public void OnComplete()
	{
		dcUtil.Log("OnComplete");
		bComplete = true;
		
		Player.Instance.BecomeInvincible(duration: 3.0f);
		Camera.main.GetComponent<GrayScale>().ScaleAmount = 1.0f;

		UI.Instance.challengeComplete.Show();
		UI.Instance.ingame.gameObject.SetActive(false);

		GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_CLEARCLASSIC);

		// After 1.5 s, GoToMain waits one more second before calling OnGoMain.
		DOTween.Sequence().AppendInterval(1.5f).AppendCallback(() =>
		{
			StartCoroutine(GoToMain());
		});

		// Persists the clear, so IsCleared and GetClearCount report it from now on.
		curInfo.AsClear();

		GameInfo.Instance.ForceAds = true;
		GameController.bShowChallenge = true;

		Player.Instance.ShowChallengeCompleteFx();

		GameInfo.LogEventChallengeComplete("TWOTRACK", curStageId);
	}

	IEnumerator GoToMain()
	{
		yield return new WaitForSeconds(1f);

		OnGoMain();
		StopCoroutine("GoToMain");
	}
	public void OnFail()
	{
		UI.Instance.challengeFail.Show();
	}

	public void OnGoMain()
	{
		UI.Instance.fade.gameObject.SetActive(true);

		var gameController = GameController.Instance;
		gameController.SetGameState(GameController.State.END);
		Player.Instance.spline.followSpeed = 0f;
		gameController.gamestateEnd.OnGoMain();

		// Set on both completion and failure.
		GameController.bShowChallenge = true;

		if (!bComplete)
			GameInfo.LogEventChallengeFail("TWOTRACK", curStageId);
	}

	public void OnRevive()
	{
		// Restarts the countdown from the full time limit.
		timer = 0;
		UI.Instance.challengeFail.textFail.text = "FAIL";
		GameInfo.LogEventChallengeRevive("TWOTRACK", curStageId);

		UIChallenge.prevStageId = 0;	
	}

	public int GetTableCount()
	{
		return table.Count;
	}

	public int GetClearCount()
	{
		int count = 0;
		foreach (var elem in table)
		{
			if (elem.Value.IsCleared()) count++;
		}

		return count;
	}

	public bool HasNewStage()
	{
		// True while the stored shown-count is below the table size, so adding entries flags them
		// as new until SetShowedStage runs.
		if (PlayerPrefs.GetInt("TWOTRACKLIST_SHOWED", 0) < GetTableCount())
			return true;

		return false;
	}

	public void SetShowedStage()
	{
		PlayerPrefs.SetInt("TWOTRACKLIST_SHOWED", GetTableCount());
	}
}
