/*
 * Runs the classic challenge mode: a static table of fifteen missions, starting one on its stage
 * map, looping that map, checking the goal and time limit, and handling completion, failure,
 * revive and the return to main. StartMission must come first, since the other methods read the
 * curInfo and curStageId it sets. Clear flags and the count of stages already shown live in
 * PlayerPrefs.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;

public class ClassicManager : MonoSingleton<ClassicManager>
{
    /// <summary>
    /// Keyed by mission id from 1; the arguments are key, type, value, speed and time. Entry 3, for
    /// instance, is type 3 with value 230 and time 30, which describes scoring 230 points in under
    /// 30s.
    /// </summary>
    static Dictionary<int, ClassicTable> table = new Dictionary<int, ClassicTable>()
    {
        {1, new ClassicTable(1, 1, 20, 80, 0)},
        {2, new ClassicTable(2, 2, 20, 80, 0)},
        {3, new ClassicTable(3, 3, 230, 80, 30)},
        {4, new ClassicTable(4, 4, 10, 80, 0)},
        {5, new ClassicTable(5, 1, 15, 80, 0)},
        {6, new ClassicTable(6, 2, 100, 90, 0)},
        {7, new ClassicTable(7, 3, 170, 90, 30)},
        {8, new ClassicTable(8, 4, 11, 90, 0)},
        {9, new ClassicTable(9, 1, 30, 90, 0)},
        {10, new ClassicTable(10, 2, 250, 90, 0)},
        {11, new ClassicTable(11, 3, 190, 90, 30)},
        {12, new ClassicTable(12, 4, 12, 90, 0)},
        {13, new ClassicTable(13, 1, 20, 90, 0)},
        {14, new ClassicTable(14, 2, 170, 90, 0)},
        {15, new ClassicTable(15, 3, 150, 90, 35)},
    };

    /// <summary>
    /// Returns null for an id not in the table.
    /// </summary>
    public ClassicTable GetInfo(int id)
	{
		ClassicTable ti;

		if(table.TryGetValue(id, out ti) == false)
			return null;

		return ti;
	}

    public SplineComputer[] stageList;
    public int curStageId;
    public ClassicTable curInfo;
    float timer = 0;
    public bool bComplete = false;

    /// <summary>
    /// Ids are 1-based against stageList, so id 1 builds stageList[0]; an id above the list length
    /// does nothing. Score, flags, mode and score type are all set before the map is built.
    /// </summary>
    public void StartMission(int id)
    {
        dcUtil.Log(id);
        
        if (stageList.Length < id)
        {
            return;
        }

        GameInfo.Instance.Score = 0;

        bComplete = false;
        timer = 0;
        curStageId = id;
        curInfo = GetInfo(id);

        GameLogic.gameMode = GameMode.CLASSIC;
        curInfo.OnStart();

        StageManager.Instance.Init();
        StageManager.Instance.GenerateChallengeMap(stageList[id - 1]);
        StageManager.Instance.ChangeOriginSize();
        GameInfo.LogEventChallengeBegin("CLASSIC", id);
    }

    public void OnStart()
    {
        UI.Instance.challengeReady.gameObject.SetActive(false);
        GameController.Instance.gamestateReady.End();
    }

    public void OnEndReached() {
		Player.Instance.spline.onEndReached += EndReached;
	}

	/// <summary>
	/// Regenerates the same challenge map and restarts the player at its start, raising the level
	/// on each loop.
	/// </summary>
	public void EndReached() {
		dcUtil.Log("spline.onEndReached");

        StageManager.Instance.GenerateChallengeMap(stageList[curStageId - 1]);
		
		Player.Instance.spline.computer = StageManager.Instance.GetNextMap();
        Player.Instance.spline.Restart(0.0d);
		
		Player.Instance.LevelUp();
	}

    public void SetSpeed()
    {
        if (curInfo != null)
        {
            Player.Instance.SetSpeed(curInfo.speed);
        }
    }

    /// <summary>
    /// Once complete, further checks do nothing; while the goal is unmet the time limit is checked
    /// instead.
    /// </summary>
    public void CheckSuccess()
    {
        if (bComplete == true)
            return;

        if (curInfo != null)
        {
            if (curInfo.CheckSuccess())
            {
                OnComplete();
            }
            else
            {
                CheckTimer();
            }
        }
    }

    /// <summary>
    /// Adds Time.deltaTime on each call, so it expects one call per frame. The label shows whole
    /// seconds left, truncated: time 30 with 12.7 elapsed shows 17. A time of 0 means no limit.
    /// </summary>
    public void CheckTimer()
    {
        if (bComplete == true)
            return;

        if (curInfo != null)
        {
            if (curInfo.time > 0)
            {
                timer += Time.deltaTime;

                UI.Instance.ingame.challengeSec.text = string.Format("{0}", (int)(curInfo.time - timer));

                if (timer > curInfo.time)
                {
                	GameLogic.Instance.Dead(false);
                    UI.Instance.challengeFail.textFail.text = "TIME OVER";
                }
            }
        }
    }

    /// <summary>
    /// bChallengeClear is set only on the first clear, so IsCleared is read before AsClear stores
    /// the clear. The game state switches to END after 1.5s.
    /// </summary>
    public void OnComplete()
    {
        dcUtil.Log("OnComplete");
        bComplete = true;
        Player.Instance.BecomeInvincible(false, 3);
        Camera.main.GetComponent<GrayScale>().ScaleAmount = 1f;

        UI.Instance.challengeComplete.Show();
        UI.Instance.ingame.gameObject.SetActive(false);

        GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_CLEARCLASSIC);

        DOTween.Sequence().AppendInterval(1.5f).AppendCallback(() =>
        {
            GameController.Instance.SetGameState(GameController.State.END);
            Player.Instance.BreakMove();
        });

		if (curInfo.IsCleared() == false)
		{
			StageManager.Instance.bChallengeClear = true;
		}

		curInfo.AsClear();

		GameInfo.Instance.ForceAds = true;

		GameController.bShowChallenge = true;

        Player.Instance.ShowChallengeCompleteFx();

        GameInfo.LogEventChallengeComplete("CLASSIC", curStageId);
        if(GameInfo.Instance.UseChallengeMap)
        {
            GameInfo.Instance.UpdateLastChallengeStage(StageManager.Instance.challengeLastStage + 1);
        }
    }

    /// <summary>
    /// Waits one second, then returns to the main screen.
    /// </summary>
    IEnumerator GoToMain()
    {
        yield return new WaitForSeconds(1);

        OnGoMain();

        StopCoroutine("GoToMain");
    }

    public void OnFail()
	{
		UI.Instance.challengeFail.Show();
	}

    /// <summary>
    /// A fail is logged only if the mission was never completed.
    /// </summary>
    public void OnGoMain()
    {
        UI.Instance.fade.gameObject.SetActive(true);
        GameController.Instance.gamestateEnd.OnGoMain();

        GameController.bShowChallenge = true;

        if(bComplete == false)
        {
            GameInfo.LogEventChallengeFail("CLASSIC", curStageId);
        }
    }

    /// <summary>
    /// Restores the full time limit and the default fail label after TIME OVER.
    /// </summary>
    public void OnRevive()
	{
		timer = 0;

		UI.Instance.challengeFail.textFail.text = "FAIL";

        GameInfo.LogEventChallengeRevive("CLASSIC", curStageId);
        UIChallenge.prevStageId = 0;
	}

	public int GetTableCount()
	{
		return table.Count;
	}

	public int GetClearCount() {
		int cnt = 0;

		foreach (KeyValuePair<int, ClassicTable> pair in table)
        {
            if(pair.Value.IsCleared())
            {
                cnt++;
            }
        }

		return cnt;
	}

	/// <summary>
	/// True while fewer stages were marked as shown than the table holds, e.g. 12 shown of 15;
	/// SetShowedStage stores the current count.
	/// </summary>
	public bool HasNewStage()
	{
		if(PlayerPrefs.GetInt("CLASSICLIST_SHOWED", 0) < GetTableCount())
			return true;

		return false;
	}

	public void SetShowedStage()
	{
		PlayerPrefs.SetInt("CLASSICLIST_SHOWED", GetTableCount());
	}
}
