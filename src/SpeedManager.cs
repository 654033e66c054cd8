/*
 * Runs the speed challenge mode. SpeedTable holds each stage's target, speed and time limit and
 * persists its clear flag. SpeedManager starts a stage from the table, extends the track one map
 * at a time on every spline end and shows laps. CheckSuccess completes the stage once the score
 * reaches the target and otherwise advances the countdown, which kills the player on timeout.
 * OnRevive buys back five seconds, and HasNewStage compares a stored count against the table size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class SpeedTable : ChallengeInfo
{
    public int key;
    public int type; // eTYPE
    public int value;
    public int speed;
    public int time;

    public SpeedTable(int _key, int _type, int _value, int _speed, int _time)
    {
        key = _key;
        type = _type;
        value = _value;
        speed = _speed;
        time = _time;
    }

    /// <summary>
    /// Indexed by type; only index 3 has text, and its {0} receives time.
    /// </summary>
    public static string[] missionDesc = new string[] {
        "",
        "",
        "",
        "Finish a race in less than\n{0} seconds",
        ""
    };

    public override string GetDesc()
    {
        // Types past the end of the array give an empty description. Type 3 with time 35 reads
        // "Finish a race in less than" and then "35 seconds" on the next line.
        if (missionDesc.Length > type) {
            return string.Format(missionDesc[type], time);
        }
        return string.Empty;
    }

    public override string GetTitle()
    {
        return string.Format("Speed {0}", key);
    }

    public override string GetTitle(int number)
    {
        return string.Format("Speed {0}", number);
    }

    public void OnStart()
    {
        // Only type 3 switches the player to goal-line scoring; other types leave scoreType as it
        // was.
        switch (type) {
        case 3:
            Player.Instance.scoreType = Player.ScoreType.GOALLINE;
            break;
        }
    }

    public bool CheckSuccess()
    {
        // Cleared once the score reaches value, which EndReached also uses as the lap count. With
        // value 2, a score of 2 succeeds.
        if(GameInfo.Instance.Score >= value) {
            return true;
        }
        return false;
    }

    public void AsClear()
    {
        // Clear flags persist per stage under SPEED_ plus the key.
        PlayerPrefs.SetInt(string.Format("SPEED_{0}", key), 1);
    }

    public override bool IsCleared()
    {
        return PlayerPrefs.GetInt(string.Format("SPEED_{0}", key), 0) == 1? true:false;
    }
}

public class SpeedManager : MonoSingleton<SpeedManager> {
    /// <summary>
    /// All fifteen stages use type 3 and speed 70. They differ only in target and in time limit,
    /// which is in seconds.
    /// </summary>
    static Dictionary<int, SpeedTable> table = new Dictionary<int, SpeedTable> {
        { 1, new SpeedTable(1, 3, 2, 70, 35) }
        , { 2, new SpeedTable(2, 3, 2, 70, 34) }
        , { 3, new SpeedTable(3, 3, 2, 70, 38) }
        , { 4, new SpeedTable(4, 3, 3, 70, 49) }
        , { 5, new SpeedTable(5, 3, 3, 70, 49) }
        , { 6, new SpeedTable(6, 3, 3, 70, 53) }
        , { 7, new SpeedTable(7, 3, 3, 70, 50) }
        , { 8, new SpeedTable(8, 3, 3, 70, 51) }
        , { 9, new SpeedTable(9, 3, 3, 70, 48) }
        , { 10, new SpeedTable(10, 3, 3, 70, 50) }
        , { 11, new SpeedTable(11, 3, 3, 70, 50) }
        , { 12, new SpeedTable(12, 3, 4, 70, 65) }
        , { 13, new SpeedTable(13, 3, 4, 70, 67) }
        , { 14, new SpeedTable(14, 3, 4, 70, 62) }
        , { 15, new SpeedTable(15, 3, 4, 70, 64) }
    };

    public SpeedStageInfo[] stageList;
    public int curStageId = 0;
    public SpeedTable curInfo = null;

    float timer = 0.0f;
    public bool bComplete = false;

    // 테이블 가져오기
    public SpeedTable GetInfo(int id)
    {
        SpeedTable info = null;
        if (!table.TryGetValue(id, out info))
        {
            return null;
        }
        return info;
    }

    // 미션 시작
    public void StartMission(int id)
    {
        dcUtil.Log(id);
        if (stageList.Length < id)
        {
            return;
        }

        // Score, completion flag and countdown are reset before each stage, since CheckSuccess
        // compares the score and CheckTimer accumulates from zero.
        GameInfo.Instance.Score = 0;
        bComplete = false;
        timer = 0.0f;
        curStageId = id;
        curInfo = GetInfo(id);
        

        GameLogic.gameMode = GameMode.SPEED;
        
        curInfo.OnStart();

        // 맵 랜덤 생성
        StageManager.Instance.Init();
        // Only one map is generated up front; EndReached adds one more each time a spline ends.
        StageManager.Instance.GenerateChallengeMap(stageList[id - 1].stageList, 1);

        GameInfo.LogEventChallengeBegin("SPEED", id);
    }

    // 미션 시작
    public void OnStart()
    {
        UI.Instance.challengeReady.gameObject.SetActive(false);
        GameController.Instance.gamestateReady.End();
    }

    // spline reached
    public void OnEndReached()
    {
        Player.Instance.spline.onEndReached += EndReached;
    }

    // spline reached
    public void EndReached()
    {
        dcUtil.Log("spline.onEndReached");

        // A new map is generated before the next one is fetched, keeping a map ahead of the
        // player.
        StageManager.Instance.GenerateChallengeMap(stageList[curStageId - 1].stageList, 1);

        // load next map
        Player.Instance.spline.computer = StageManager.Instance.GetNextMap();

        Player.Instance.spline.Restart();

        // level up
        Player.Instance.LevelUp();

        // With goal-line scoring, crossings after the player's level passes 2 add the ball score
        // to the total that CheckSuccess compares.
        if (Player.Instance.scoreType == Player.ScoreType.GOALLINE && Player.Instance.Level > 2)
        {
            int score = Player.Instance.BallScore;
            GameInfo.Instance.IncreaseScore(score);
            UI.Instance.ingame.ShowPointAnimation();
        }

        // With value 3, tracks 1 and 2 show a normal lap and track 3 shows the last lap; later
        // tracks show nothing.
        if (Player.Instance.Track <= curInfo.value) {
            bool bLastLap = Player.Instance.Track == curInfo.value;
            UI.Instance.ingame.ShowLap(bLastLap);
        }
    }

    // 속도 설정
    public void SetSpeed()
    {
        if (curInfo != null)
        {
            Player.Instance.SetSpeed(curInfo.speed);
        }
    }

    // check success
    public void CheckSuccess()
    {
        if (bComplete)
        {
            return;
        }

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

    // check timer
    public void CheckTimer()
    {
        if (bComplete)
        {
            return;
        }

        if (curInfo != null && curInfo.time > 0)
        {
            // timer grows by the frame time on every call, so it must run once per frame. The
            // countdown is truncated: time 35 and timer 10.7 show 24.
            timer += Time.deltaTime;
            UI.Instance.ingame.speedSec.text = string.Format("{0}", (int) (curInfo.time - timer));
            // Once the limit is passed, the player dies and the fail screen text reads TIME OVER.
            if (timer > curInfo.time)
            {
                GameLogic.Instance.Dead(false);
                UI.Instance.challengeFail.textFail.text = "TIME OVER";
            }
        }
    }

    // 미션 완료
    public void OnComplete()
    {
        dcUtil.Log("OnComplete");
        bComplete = true;

        Player.Instance.BecomeInvincible(false, 3);

        Camera.main.GetComponent<GrayScale>().ScaleAmount = 1.0f;
        UI.Instance.challengeComplete.Show();
        UI.Instance.ingame.gameObject.SetActive(false);

        GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_CLEARCLASSIC);

        // The END state and braking wait 1.5 seconds so the completion effects play first.
        DOTween.Sequence().AppendInterval(1.5f).AppendCallback(() => {
            GameController.Instance.SetGameState(GameController.State.END);
            Player.Instance.BreakMove();
        });

        // Checked before AsClear, so bChallengeClear is set only the first time a stage is
        // cleared.
        if (curInfo.IsCleared() == false)
        {
            StageManager.Instance.bChallengeClear = true;
        }

        curInfo.AsClear();

        GameInfo.Instance.ForceAds = true;
        GameController.bShowChallenge = true;

        Player.Instance.ShowChallengeCompleteFx();

        GameInfo.LogEventChallengeComplete("SPEED", curStageId);
        if (GameInfo.Instance.UseChallengeMap)
        {
            GameInfo.Instance.UpdateLastChallengeStage(StageManager.Instance.challengeLastStage + 1);
        }
    }

    // 다시하기, 메인 코루틴
    IEnumerator GoToMain()
    {
        yield return new WaitForSeconds(1.0f);

        OnGoMain();

        StopCoroutine("GoToMain");
    }

    // 미션 실패
    public void OnFail()
    {
        UI.Instance.challengeFail.Show();
        // Shows the extra-seconds label that matches the five seconds OnRevive takes off the
        // timer.
        UI.Instance.challengeFail.textPlusSec.gameObject.SetActive(true);
    }

    // 메인으로 이동
    public void OnGoMain()
    {
        UI.Instance.fade.gameObject.SetActive(true);
        GameController.Instance.SetGameState(GameController.State.END);
        Player.Instance.spline.followSpeed = 0f;

        GameController.Instance.gamestateEnd.OnGoMain();
        GameController.bShowChallenge = true;

        // A fail is logged only for stages left without completing.
        if(!bComplete) {
            GameInfo.LogEventChallengeFail("SPEED", curStageId);
        }
    }

    // revive
	public void OnRevive()
	{
        // Winding the timer back by 5 gives five more seconds: with time 35 and timer 34, 6
        // seconds remain after a revive.
        timer -= 5;
        GameInfo.LogEventChallengeRevive("SPEED", curStageId);
        UIChallenge.prevStageId = 0;
    }

    // get tables count
    public int GetTableCount()
    {
        return table.Count;
    }

    // get clear count
    public int GetClearCount()
    {
        int count = 0;
        foreach (KeyValuePair<int, SpeedTable> item in table)
        {
            if (item.Value.IsCleared())
            {
                count++;
            }
        }
        return count;
    }

    // new stage
    public bool HasNewStage()
    {
        // True while the stored count is below the table size, that is, until SetShowedStage
        // records the current count.
        if (PlayerPrefs.GetInt("SPEEDLIST_SHOWED", 0) < GetTableCount()) {
            return true;
        }
        return false;
    }

    public void SetShowedStage()
    {
        PlayerPrefs.SetInt("SPEEDLIST_SHOWED", GetTableCount());
    }
}
