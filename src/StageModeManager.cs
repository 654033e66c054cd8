/*
 * Runs stage mode, advancing one saved stage id per clear. StartMission loads the saved stage id
 * and carried score and builds that stage's track through StageManager. OnStart then sets the
 * speed and starts play. During play, CheckSuccess, CheckTimer and UpdateProgress measure the
 * player's Track and elapsed time against the stage. OnComplete saves the next stage id and the
 * score, then returns to the main screen after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StageModeManager : MonoSingleton<StageModeManager>
{
	/// <summary>
	/// Ids 1 to 15; GetInfo returns null for other ids, which turns the timer off in CheckTimer.
	/// </summary>
	static Dictionary<int, StageModeTable> table = new Dictionary<int, StageModeTable>()
	{
		{1,new StageModeTable(1, 1, 20, 70,0) },
		{2,new StageModeTable(2, 2, 20,70,0) },
		{3,new StageModeTable(3, 3, 230,70,25) },
		{4,new StageModeTable(4, 4, 10,75,0) },
		{5,new StageModeTable(5, 1, 15,75,0) },
		{6,new StageModeTable(6, 2, 100,75,0) },
		{7,new StageModeTable(7, 3, 170,80,30) },
		{8,new StageModeTable(8, 4, 11,80,0) },
		{9,new StageModeTable(9, 1, 30,80,0) },
		{10,new StageModeTable(10, 2, 250,80,0) },
		{11,new StageModeTable(11, 3, 190,80,30) },
		{12,new StageModeTable(12, 4, 12,80,0) },
		{13,new StageModeTable(13, 1, 20,80,0) },
		{14,new StageModeTable(14, 2, 170,80,0) },
		{15,new StageModeTable(15, 3, 150,70,35) },
  };

	/// <summary>
	/// Layouts are reused in a cycle by GetStageInfo, so stage ids may exceed this array's length.
	/// </summary>
	public StageInfo[] stageList;
	public Dreamteck.Splines.SplineComputer stageEnd;

	public int curStageId;
	public StageModeTable curInfo;
	float timer;
	public bool bComplete;

	/// <summary>
	/// Static, so it is shared by every instance; OnComplete sets it, OnStart and OnFail clear it,
	/// and while it is set SetSpeed returns early.
	/// </summary>
	public static bool bClearLastGame = false;
	public const float RoadWidth = 1.1f;

	/// <summary>
	/// Defaults to 1 on a first run; OnComplete increments it so the next StartMission loads the
	/// following stage.
	/// </summary>
	public int LastStageId
	{
		get { return PlayerPrefs.GetInt("LastStageModeId", 1); }
		set { PlayerPrefs.SetInt("LastStageModeId", value); }
	}

	/// <summary>
	/// Score carried across stages: StartMission loads it, OnComplete stores it and OnFail sets it
	/// to 0.
	/// </summary>
	public int StageModeScore
	{
		get
		{
			return PlayerPrefs.GetInt("StageModeScore", 0);
		}
		set
		{
			PlayerPrefs.SetInt("StageModeScore", value);
		}
	}

	public StageModeTable GetInfo(int id)
	{
		if (!table.TryGetValue(id, out StageModeTable info))
			return null;

		return info;
	}
	public StageInfo GetStageInfo(int id)
	{
		// Ids must be at least 1 and stageList must not be empty; with 10 layouts, id 12 gives 11
		// % 10 = index 1, the second layout.
		int realID = (id - 1) % stageList.Length;

		return stageList[realID];
	}

	public void StartMission()
	{
		int id = LastStageId;
		bComplete = false;
		timer = 0;

		curStageId = id;
		curInfo = GetInfo(id);

		GameLogic.gameMode = GameMode.STAGEMODE;
		GameInfo.Instance.Score = StageModeScore;

		StageInfo stageInfo = GetStageInfo(id);
		if (stageInfo != null)
		{
			StageManager.Instance.Init();
			StageManager.Instance.GenerateChallengeMapImmediately(stageInfo.stageList, stageInfo.stageList.Length);
			StageManager.Instance.ChangeOriginSize();
			StageManager.Instance.GenerateStageEndImmediately(stageEnd);
		}

	}

	public void OnStart()
	{
		UI.Instance.ingame.panelTapToStart.SetActive(false);

		bClearLastGame = false;

		SetSpeed();

		Player.Instance.tail.SetActive(true);

		var gameController = GameController.Instance;
		gameController.SetGameState(GameController.State.PLAYING);
	}

	public void OnEndReached()
	{
		// Each call adds another handler, so calling it twice makes EndReached run twice at each
		// spline end.
		Player.Instance.spline.onEndReached += EndReached;
	}

	public void EndReached()
	{
		dcUtil.Log("spline.onEndReached");

		Player.Instance.spline.computer = StageManager.Instance.GetNextMap();
		Player.Instance.spline.Restart(0);
		Player.Instance.LevelUp();
	}

	public int GetStageListLength()
	{
		StageInfo stageInfo = GetStageInfo(curStageId);
		if (stageInfo != null)
		{
			return stageInfo.stageList.Length;
		}

		return 1;
	}

	public void SetSpeed()
	{
		dcUtil.Log("StageMode.SetSpeed");

		if (bClearLastGame) return;

		StageInfo stageInfo = GetStageInfo(curStageId);
		if (stageInfo != null)
		{
			var speed = stageInfo.speed;
			// Past the last layout, a fixed speed of 100 replaces the layout's own: with 10
			// layouts, stage 11 replays layout 1 at 100.
			if (curStageId > stageList.Length)
				speed = 100;

			Player.Instance.SetSpeed(speed);
		}
	}

	public void CheckSuccess()
	{
		if (bComplete) return;

		if (Player.Instance.Track > GetStageListLength())
		{
			// OnComplete runs at once, without waiting for this callback.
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

			// Shows remaining whole seconds, truncated: time 25 with timer 3.7 shows 21.
			UI.Instance.ingame.challengeSec.text = string.Format("{0}", (int)(curInfo.time - timer));
			if (timer > curInfo.time)
			{
				GameLogic.Instance.Dead();
				UI.Instance.challengeFail.textFail.text = "TIME OVER";
			}
		}
	}

	public void OnDead()
	{

	}

	public void OnComplete()
	{
		dcUtil.Log("OnComplete");
		bComplete = true;

		++LastStageId;
		Player.Instance.BecomeInvincible(duration: 3.0f);
		Camera.main.GetComponent<GrayScale>().ScaleAmount = 1.0f;

		UI.Instance.challengeComplete.Show();
		UI.Instance.ingame.gameObject.SetActive(false);

		StageModeScore = (int)GameInfo.Instance.Score;
		GameInfo.Instance.UpdateBestScore();
		GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_CLEARCLASSIC);

		// GoToMain waits one more second, so OnGoMain runs about 2.5 s after completion.
		DOTween.Sequence().AppendInterval(1.5f).AppendCallback(() =>
		{
			StartCoroutine(GoToMain());
		});

		GameInfo.Instance.ForceAds = true;
		bClearLastGame = true;

		Player.Instance.ShowChallengeCompleteFx();

		GameInfo.LogEventChallengeComplete("CLASSIC", curStageId);
	}

	IEnumerator GoToMain()
	{
		yield return new WaitForSeconds(1f);

		OnGoMain();
		StopCoroutine("GoToMain");
	}
	public void OnFail()
	{
		UI.Instance.challengeFail.ShowStageMode();
		StageModeScore = 0;
		bClearLastGame = false;
	}

	public void OnGoMain()
	{
		UI.Instance.fade.gameObject.SetActive(true);

		var gameController = GameController.Instance;
		gameController.SetGameState(GameController.State.END);
		Player.Instance.spline.followSpeed = 0f;
		gameController.gamestateEnd.OnGoMain();

		if (!bComplete)
			GameInfo.LogEventChallengeFail("CLASSIC", curStageId);
	}

	public void OnRevive()
	{
		// A revive restarts the countdown from the full time.
		timer = 0;
		UI.Instance.challengeFail.textFail.text = "FAIL";
		GameInfo.LogEventChallengeRevive("CLASSIC", curStageId);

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
		if (PlayerPrefs.GetInt("TWOTRACKLIST_SHOWED", 0) < GetTableCount())
			return true;

		return false;
	}

	public void SetShowedStage()
	{
		PlayerPrefs.SetInt("TWOTRACKLIST_SHOWED", GetTableCount());
	}

	public int BallScore()
	{
		int score = curStageId;
		// Stage 7 with combo 3 gives 7 + ceil(7 / 5) * 3 = 7 + 2 * 3 = 13.
		score += Mathf.CeilToInt(curStageId / 5f) * Player.Instance.ComboCount;

		return score;
	}

	public void UpdateProgress()
	{
		if (Player.Instance.Track > 0)
		{
			// Finished segments plus the fraction of the current one: Track 2 at 50% of 4 segments
			// gives 1.5 / 4 = 0.375.
			float progress = (Player.Instance.Track - 1 + Player.Instance.spline.clampedPercent) / GetStageListLength();
			UI.Instance.ingame.stageModeProgress.fillAmount = progress;
		}
	}
}
