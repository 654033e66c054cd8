using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class RaceManager : MonoSingleton<RaceManager>
{
    /// <summary>
    /// Row order must match stage ids, since GetInfo indexes by id - 1. Fields: key, type, value
    /// (required rank), speed, time, AI ball rates x3, AI dash rates x3, AI counts x3.
    /// </summary>
    List<RaceTable> table = new List<RaceTable>()
    {
        new RaceTable(1, 1, 1, 80, 0, 0.71f, 0.7f, 0.73f, 0.65f, 0.6f, 0.72f, 3, 3, 1),
        new RaceTable(2, 1, 1, 80, 0, 0.74f, 0.71f, 0.75f, 0.58f, 0.61f, 0.63f, 1, 3, 3),
        new RaceTable(3, 1, 1, 80, 0, 0.63f, 0.72f, 0.7f, 0.74f, 0.74f, 0.74f, 3, 3, 3),
        new RaceTable(4, 1, 1, 100, 0, 0.74f, 0.76f, 0.75f, 0.63f, 0.68f, 0.72f, 2, 1, 3),
        new RaceTable(5, 1, 1, 100, 0, 0.64f, 0.72f, 0.75f, 0.71f, 0.69f, 0.74f, 3, 3, 3),
        new RaceTable(6, 1, 1, 110, 0, 0.65f, 0.72f, 0.71f, 0.68f, 0.69f, 0.7f, 3, 3, 3),
        new RaceTable(7, 1, 1, 110, 0, 0.73f, 0.71f, 0.74f, 0.6f, 0.59f, 0.74f, 1, 2, 4),
        new RaceTable(8, 1, 1, 120, 0, 0.63f, 0.72f, 0.77f, 0.71f, 0.69f, 0.6f, 3, 3, 3),
        new RaceTable(9, 1, 1, 120, 0, 0.63f, 0.71f, 0.63f, 0.68f, 0.69f, 0.74f, 2, 4, 2),
        new RaceTable(10, 1, 1, 120, 0, 0.63f, 0.7f, 0.72f, 0.66f, 0.63f, 0.69f, 3, 3, 3),
        new RaceTable(11, 1, 1, 130, 0, 0.6f, 0.72f, 0.72f, 0.76f, 0.63f, 0.72f, 2, 3, 3),
        new RaceTable(12, 1, 1, 130, 0, 0.63f, 0.69f, 0.69f, 0.71f, 0.71f, 0.74f, 3, 4, 3),
        new RaceTable(13, 1, 1, 130, 0, 0.74f, 0.67f, 0.75f, 0.61f, 0.65f, 0.68f, 3, 3, 2),
        new RaceTable(14, 1, 1, 130, 0, 0.76f, 0.71f, 0.72f, 0.72f, 0.59f, 0.7f, 1, 3, 3),
        new RaceTable(15, 1, 1, 130, 0, 0.65f, 0.75f, 0.68f, 0.7f, 0.67f, 0.72f, 2, 4, 3),
    };

    GameObject goalFx;

    private int curStageId;
    public RaceTable curInfo;

    public int GetMaxStage()
    {
        return table.Count;
    }

    /// <summary>
    /// 1-based; an id of 0 or past the table end throws.
    /// </summary>
    public RaceTable GetInfo(int id)
    {
        return table[id - 1];
    }

    void MakeGoalFx()
    {
        goalFx = new GameObject();
        goalFx.name = "GoalFx";
    }

    public void StartMission(int id)
    {
        dcUtil.Log(id);

        if(goalFx == null)
            MakeGoalFx();

        if(table == null)
            return;

        MonoSingleton<GameInfo>.Instance.Score = 0;

        curStageId = id;
        curInfo = GetInfo(id);

        GameLogic.gameMode = GameMode.RACE;
        curInfo.OnStart();
    }

    /// <summary>
    /// Compares a float rate to 1; a table ball rate of exactly 1 shortens the race by one map. No
    /// shipped row uses 1.
    /// </summary>
    public int GetStageListLength()
    {
        if(curInfo.aiCollectBall1 == 1)
        {
            return MonoSingleton<StageManager>.Instance.challengeStageLength - 1;
        }
        return MonoSingleton<StageManager>.Instance.challengeStageLength;
    }

    public void OnStart()
    {
        AI[] ais = FindObjectsOfType<AI>();

        dcUtil.Log(ais.Length);

        for(int i = 0; i < ais.Length; i++)
        {
            ais[i].Init();

            dcUtil.Log("Init AI #" + i);
        }

        MonoSingleton<UI>.Instance.challengeReady.gameObject.SetActive(false);
        MonoSingleton<GameController>.Instance.gamestateReady.End();
    }

    /// <summary>
    /// Registers only the first AI found; other rivals do not get map advance from here.
    /// </summary>
    void Awake()
    {
        FindObjectOfType<AI>().OnEndReached();
    }

    public void SetSpeed()
    {
        if (curInfo != null)
        {
            Player.Instance.SetSpeed(curInfo.speed);
        }
    }

    /// <summary>
    /// Sorts by race progress, highest first, and hands out ranks from 1. Ties keep no fixed order,
    /// so equal progress can swap ranks.
    /// </summary>
    public void SetNearRankImage()
    {
        List<Player> raceers = new List<Player>();
        raceers.Add(Player.Instance);

        AI[] ais = FindObjectsOfType<AI>();
        for(int i = 0; i < ais.Length; i++)
        {
            raceers.Add(ais[i]);
        }

        raceers.Sort_NonAlloc(delegate(Player entry1, Player entry2) {
            float value1 = entry1.GetCurrentRaceProgress();
            float value2 = entry2.GetCurrentRaceProgress();

            if (value1 < value2)
                return 1;

            if (value1 > value2)
                return -1;

            return 0;
        });

        int rank = 0;
        
        for(int i = 0; i < raceers.Count; i++)
        {
            raceers[i].SetRank(++rank);
        }
    }

    public void CheckRace()
    {
        SetNearRankImage();

		MonoSingleton<UI>.Instance.ingame.UpdateChallengeRank();
    }

    public void ShowFestivalFx(Vector3 pos)
    {
        PoolManager.Pools["FESTIVAL_POOL"].Spawn("FESTIVAL_FX", goalFx.transform, pos, Quaternion.AngleAxis(180, Vector3.up));
    }

    public void FinishedRace()
    {
        if(curInfo.CheckSuccess())
        {
            OnComplete();
        }
    }

    public void UpdateChallengeRank()
    {
        

    }

    public void OnComplete()
    {
        MonoSingleton<UI>.Instance.challengeComplete.Show();

        // Slides the in-game HUD off screen to the left over 1 s.
        MonoSingleton<UI>.Instance.ingame.ingameParent.DOLocalMoveX(-Screen.width, 1f);

		if(curInfo.IsCleared() == false)
		{
			MonoSingleton<StageManager>.Instance.bChallengeClear = true;
		}

		curInfo.AsClear();

        MonoSingleton<GameInfo>.Instance.IncreaseGameStat("CLEARRACE", 1);
        MonoSingleton<GameInfo>.Instance.ForceAds = true;

		GameController.bShowChallenge = true;

        GameInfo.LogEventChallengeComplete("RACE", curStageId);
        if(MonoSingleton<GameInfo>.Instance.UseChallengeMap)
        {
            MonoSingleton<GameInfo>.Instance.UpdateLastChallengeStage(MonoSingleton<StageManager>.Instance.challengeLastStage + 1);
        }
    }

    public void OnFail()
    {
        MonoSingleton<UI>.Instance.challengeFail.textFail.text = curInfo.MakeRankString(Player.Instance.Rank) + " RANK";

        MonoSingleton<UI>.Instance.challengeFail.Show();

        GameInfo.LogEventChallengeFail("RACE", curStageId);

        UIChallenge.prevStageId = 0;
    }

    public void OnGoMain()
    {
        MonoSingleton<UI>.Instance.fade.gameObject.SetActive(true);
        MonoSingleton<GameController>.Instance.gamestateEnd.OnGoMain();

        GameController.bShowChallenge = true;

		MonoSingleton<UI>.Instance.challengeFail.GetComponent<CanvasGroup>().alpha = 1;
    }

	public int GetTableCount()
	{
		return table.Count;
	}

	public int GetClearCount() {
		int cnt = 0;

		for(int i = 0; i < table.Count; i++)
        {
            if(table[i].IsCleared())
            {
                cnt++;
            }
        }

		return cnt;
	}

	public bool HasNewStage()
	{
		if(PlayerPrefs.GetInt("RACELIST_SHOWED", 0) < GetTableCount())
			return true;

		return false;
	}

	public void SetShowedStage()
	{
		PlayerPrefs.SetInt("RACELIST_SHOWED", GetTableCount());
	}
}
