/*
 * Runs the race challenge mode. StartMission builds the stage's spline maps, spawns graded AI
 * rivals with skins and fills the ranking list, and OnStart then releases the race. During play,
 * CheckSuccess re-sorts the ranking by race progress and moves the UI progress marker. Once the
 * player's track count passes the stage's spline count, it ends the race as complete or failed at
 * the goal line. Completion, skip and failure paths lead to OnGoMain, and IncreaseStage and Start
 * save and restore the next stage id under one PlayerPrefs key. ClearAIList must run between races
 * because StartMission only appends to aiList and ranking.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class RaceManager : MonoSingleton<RaceManager> 
{
    /// <summary>
    /// Per-stage settings keyed by stage id 1 to 30, where each entry's first argument repeats its
    /// key. IsLastStageCleared relies on the keys running from 1 without gaps, so that the entry
    /// count is also the highest key.
    /// </summary>
    static Dictionary<int, RaceTable> table = new Dictionary<int, RaceTable>
    {
        { 1, new RaceTable( 1,   3, 1,  65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 1,2,0) },
        { 2, new RaceTable( 2,   3, 1,  65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 1,2,0) },
        { 3, new RaceTable( 3,   3, 1,  65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 1,2,0) },
        { 4, new RaceTable( 4,   3, 1,  65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 1,2,0) },
        { 5, new RaceTable( 5,   3, 1,  65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 1,2,0) },
        { 6, new RaceTable( 6,   3, 1,  65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 2,2,0) },
        { 7, new RaceTable( 7,   3, 1,  65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 2,2,0) },
        { 8, new RaceTable( 8,   3, 1,  65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 2,2,0) },
        { 9, new RaceTable( 9,   3, 1,  65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 2,2,0) },
        { 10,  new RaceTable( 10, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.6f, 0.5f, 0.4f, 2,2,0) },
        { 11,  new RaceTable( 11, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 2,3,0) },
        { 12,  new RaceTable( 12, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 2,3,0) },
        { 13,  new RaceTable( 13, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 2,3,0) },
        { 14,  new RaceTable( 14, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 2,3,0) },
        { 15,  new RaceTable( 15, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 2,3,0) },
        { 16,  new RaceTable( 16, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,4,0) },
        { 17,  new RaceTable( 17, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,4,0) },
        { 18,  new RaceTable( 18, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,4,0) },
        { 19,  new RaceTable( 19, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,4,0) },
        { 20,  new RaceTable( 20, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,4,0) },
        { 21,  new RaceTable( 21, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,5,0) },
        { 22,  new RaceTable( 22, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,5,0) },
        { 23,  new RaceTable( 23, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,5,0) },
        { 24,  new RaceTable( 24, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,5,0) },
        { 25,  new RaceTable( 25, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 3,5,0) },
        { 26,  new RaceTable( 26, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 4,5,0) },
        { 27,  new RaceTable( 27, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.65f, 0.55f, 0.45f, 4,5,0) },
        { 28,  new RaceTable( 28, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.7f, 0.6f, 0.5f, 4,5,0) },
        { 29,  new RaceTable( 29, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.7f, 0.6f, 0.5f, 4,5,0) },
        { 30,  new RaceTable( 30, 3, 1, 65, 0, 1f, 0.9f, 0.7f, 0.7f, 0.6f, 0.5f, 4,5,0) }
    };


    /// <summary>
    /// Orders players by descending GetCurrentRaceProgress, so the one furthest along sorts first
    /// and gets rank 1 in CalculateRank.
    /// </summary>
    public class PlayerComparer : IComparer<Player>
    {
        public int Compare(Player a, Player b)
        {
            float a_p = a.GetCurrentRaceProgress();
            float b_p = b.GetCurrentRaceProgress();
            // Returning -1 when a is ahead is what makes the order descending. Equal progress
            // returns 0, and because List.Sort is not stable, tied players may swap places between
            // calls.
            if (a_p > b_p)
                return -1;
            else if (a_p < b_p)
                return 1;
            else
                return 0;
        }
    }

    /// <summary>
    /// One entry per stage, indexed by stage id minus 1. Its spline array's length is the number of
    /// tracks the player must pass to finish.
    /// </summary>
    public StageInfo[] stageList;
    public int curStageId = 0;
    /// <summary>
    /// Null until StartMission looks up the stage; SetSpeed and CheckSuccess do nothing while it is
    /// null.
    /// </summary>
    public RaceTable curInfo = null;
    /// <summary>
    /// Set by OnComplete and OnFailAtGoalline, so CheckSuccess stops evaluating once the race has a
    /// result and OnFail skips its fail event.
    /// </summary>
    public bool bComplete = false;

    public const float RoadWidth = 3.5f;
    public AI aiPrefab;

    public List<AI> aiList = new List<AI>();
    /// <summary>
    /// Holds the player plus every AI, and is re-sorted and re-ranked by CalculateRank on each
    /// CheckSuccess call.
    /// </summary>
    private List<Player> ranking = new List<Player>();

    void Start()
    {
        // Restores the stage saved by IncreaseStage, falling back to stage 1 when nothing has been
        // stored.
        curStageId = PlayerPrefs.GetInt("RACE_LAST_STAGE", 1);
    }

    // 테이블 가져오기
    public RaceTable GetInfo(int id)
    {
        RaceTable info = null;
        // Unknown ids return null rather than throwing.
        if (!table.TryGetValue(id, out info)) {
            return null;
        }
        return info;
    }

    // 미션 시작
    public void StartMission(int id)
    {
        dcUtil.Log(string.Format("RaceManager.StartMission - {0}", id));
        // Ids beyond the end of stageList are ignored, leaving the previous race state untouched.
        if(stageList.Length < id) {
            return;
        }
        bComplete = false;
        curStageId = id;
        curInfo = GetInfo(id);


        GameLogic.gameMode = GameMode.RACE;

        curInfo.OnStart();

        if(VoodooSauce.GetPlayerCohort() == "CHANGE_UI_SKIN") {
            Player.Instance.SetCameraAsNormal();
        }

        // 맵 랜덤 생성
        StageManager.Instance.Init();
        // The number of maps requested is one more than the stage's spline count; with four
        // splines, five maps are requested.
        StageManager.Instance.GenerateChallengeMapImmediately(stageList[id - 1].stageList, stageList[id - 1].stageList.Length+1);
        StageManager.Instance.ChangeOriginSize();

        GameInfo.LogEventChallengeBegin("RACE", id);

        // make ai
        List<int> skinIdList = new List<int>();
        // Pool holding one grade number per AI. For example, aiCount1=1, aiCount2=2 and aiCount3=0
        // give [1,2,2] and three AIs.
        List<int> gradeList = new List<int>();
        int aiCount = curInfo.aiCount1 + curInfo.aiCount2 + curInfo.aiCount3;
        for (int i=0;i < curInfo.aiCount1;i++) {
            gradeList.Add(1);
        }
        for (int i=0;i < curInfo.aiCount2;i++) {
            gradeList.Add(2);
        }
        for (int i=0;i < curInfo.aiCount3;i++) {
            gradeList.Add(3);
        }
        float distance = 15;
        for (int i=0;i < aiCount;i++) {
            AI ai = Instantiate(aiPrefab);
            ai.gameObject.SetActive(true);
            aiList.Add(ai);
            int index = 0;

            ai.Init();
            ai.tail.SetActive(false);
            // AIs are spaced 15 units apart along the forward axis, so AI 0 starts at 0, AI 1 at
            // 15 and AI 2 at 30.
            ai.transform.Translate(0, 0, i * distance);

            // Even-indexed AIs shift their ball 2 units one way and odd ones 2 units the other,
            // alternating sides.
            float positionOffset = 2f * (i%2 == 0? 1:-1);
            ai.ball.transform.Translate(positionOffset, 0, 0);
            ai.SetFirstMap();

            // Drawing a random index and removing it hands out each grade exactly as many times as
            // the table counts, in shuffled order. The grade then picks that AI's ball and dash
            // collection rates.
            index = UnityEngine.Random.Range(0, gradeList.Count);
            int grade = gradeList[index];
            gradeList.RemoveAt(index);

            switch (grade) {
            case 1:
                ai.collectBallRate = curInfo.aiCollectBall1;
                ai.collectDashRate = curInfo.aiCollectDash1;
                break;

            case 2:
                ai.collectBallRate = curInfo.aiCollectBall2;
                ai.collectDashRate = curInfo.aiCollectDash2;
                break;

            case 3:
                ai.collectBallRate = curInfo.aiCollectBall3;
                ai.collectDashRate = curInfo.aiCollectDash3;
                break;
            }

            ai.grade = grade;

            // The skin pool is the list tied to the player's current skin, minus that skin itself.
            // It is rebuilt whenever it runs dry, so AI skins repeat only after every pooled skin
            // has been used.
            if (skinIdList.Count == 0)
            {
                var list = SkinManager.aiSkinList[SkinManager.Instance.skinId];
                for (int n = 0; n < list.Count; ++n)
                {
                    if (list[n] == SkinManager.Instance.skinId) continue;
                    skinIdList.Add(list[n]);
                }
            }

            index = UnityEngine.Random.Range(0, skinIdList.Count);
            int skinId = skinIdList[index];
            skinIdList.RemoveAt(index);
            ai.InitSkin(skinId);			
        }

        // make ranking list
        ranking.Add(Player.Instance);
        // Ranking starts with the player, followed by the AIs in reverse creation order;
        // CalculateRank re-sorts it on the first CheckSuccess.
        for (int i=aiList.Count - 1;i >= 0;i--) {
            ranking.Add(aiList[i]);
        }

        // set ranking
        for (int i=0;i < aiList.Count;i++) {
            // Initial AI ranks follow starting distance. With three AIs, AI 2 (furthest ahead)
            // gets rank 1, AI 1 rank 2 and AI 0 rank 3.
            aiList[i].SetRank(aiList.Count - i);
        }

        // The AI progress display is built now and refreshed once after a 0.1 second delay.
        if(VoodooSauce.GetPlayerCohort() == "CHANGE_UI_SKIN") {
            UI.Instance.ingame.InitRaceNewAIProgress(aiList.Count);
            dcUtil.Instance.DelayCallback(delegate {
                UI.Instance.challengeReady.UpdateRaceNewAIProgress();
            }, 0.1f);
        }
    }

    // 미션 시작
    public void OnStart()
    {
        UI.Instance.challengeReady.gameObject.SetActive(false);
        GameController.Instance.gamestateReady.End();
        // Tails hidden during StartMission are switched back on when the race is released.
        foreach (AI ai in aiList) {
            ai.tail.SetActive(true);
        }

        GameInfo.Instance.RacePlayCount++;
    }

    // spline reached
    public void OnEndReached() 
    {
        // Each call adds one more subscription to the spline's end event, so EndReached runs once
        // per end for every call made.
        Player.Instance.spline.onEndReached += EndReached;
    }

    // spline reached
    public void EndReached() 
    {
        // Each spline end swaps the follower onto the next map chosen by the player's level,
        // restarts it and then raises the level.
        dcUtil.Log("Race.spline.onEndReached");

        // load next map
        Player.Instance.spline.computer = StageManager.Instance.GetNextMap(Player.Instance.Level);

        Player.Instance.spline.Restart();

        // level up
        Player.Instance.LevelUp();
    }

    // 맵 생성
    public void GenerateMap(int index) 
    {
        // Generates one more map from the current stage's splines only when none exists yet at
        // index.
        if (!StageManager.Instance.IsExistNextMap(index)) {
            StageManager.Instance.GenerateChallengeMap(stageList[curStageId-1].stageList, 1);
        }
    }

    // get length of stage list
    public int GetStageListLength()
    {
        return stageList[curStageId-1].stageList.Length;
    }

    // 속도 설정
    public void SetSpeed()
    {
        // The player and all AIs get the same table speed; nothing happens before a mission has
        // set curInfo.
        if (curInfo != null) {
            Player.Instance.SetSpeed(curInfo.speed);
            for (int i=0;i < aiList.Count;i++) {
                aiList[i].SetSpeed(curInfo.speed);
            }
        }
    }

    // check success
    public void CheckSuccess()
    {
        if(bComplete) {
            return;
        }

        // Rank and progress bar are refreshed on every call, before the finish test.
        CalculateRank();
        UpdatePlayerProgress();

        if (curInfo != null) {
            // The race ends when the player's track count passes the spline count; with four
            // splines, the fifth track triggers it. Braking starts first and its callback later
            // sets END and hides the tail, while the result screens are shown right away.
            if (Player.Instance.Track > GetStageListLength()) {
                Player.Instance.BreakMove(() => {
                    GameController.Instance.SetGameState(GameController.State.END);
                    Player.Instance.tail.SetActive(false);
                });

                // The table's own check chooses between a clear and a goal-line failure. Both set
                // bComplete, so this block runs once per race.
                if (curInfo.CheckSuccess()) {
                    OnComplete();
                } else {
                    OnFailAtGoalline();
                }
            }
        }
    }

    // dead
    public void OnDead()
    {
        // stop ai
        for (int i=0;i < aiList.Count;i++) {
            // Paused AIs stay still until OnRevive resumes them.
            aiList[i].PauseMove();
        }
    }

    // 미션 완료
    public void OnComplete()
    {
        dcUtil.Log("OnComplete");

        // Both branches mark the race complete, gray the camera, hide the in-game UI, and store
        // the clear and the next stage. This cohort also sets bShowChallenge and uses the generic
        // complete panel instead of the race one.
        if(VoodooSauce.GetPlayerCohort() == "ADD_RACE_IN_CHALLENGE") {
            bComplete = true;
            Camera.main.GetComponent<GrayScale>().ScaleAmount = 1.0f;
            UI.Instance.challengeComplete.Show();
            UI.Instance.ingame.gameObject.SetActive(false);

            curInfo.AsClear();

            GameInfo.Instance.ForceAds = true;
            GameController.bShowChallenge = true;
            GameInfo.LogEventChallengeComplete("RACE", curStageId);

            IncreaseStage();
        } else {
            bComplete = true;
            Camera.main.GetComponent<GrayScale>().ScaleAmount = 1.0f;
            UI.Instance.challengeComplete.ShowRaceComplete();
            UI.Instance.ingame.gameObject.SetActive(false);

            curInfo.AsClear();

            GameInfo.Instance.ForceAds = true;
            GameInfo.LogEventChallengeComplete("RACE", curStageId);

            IncreaseStage();
        }
    }

    void IncreaseStage() 
    {
        // The stored next stage is clamped to 30, the highest table key, so clearing stage 30
        // stores 30 again.
        int nextStage = curStageId + 1;
        if (nextStage > 30) {
            nextStage = 30;
        }

        PlayerPrefs.SetInt("RACE_LAST_STAGE", nextStage);
    }

    public void OnFailAtGoalline()
    {
        dcUtil.Log("OnFailAtGoalline");
        // Setting bComplete here stops further CheckSuccess results and keeps OnFail from logging
        // a challenge fail for this race.
        bComplete = true;
        UI.Instance.challengeFail.ShowRace();
        Camera.main.GetComponent<GrayScale>().ScaleAmount = 1.0f;
        UI.Instance.ingame.gameObject.SetActive(false);
    }

    // 미션 실패
    public void OnFail()
    {
        dcUtil.Log("OnFail");
        UI.Instance.challengeFail.Show();

        if(!bComplete) {
            GameInfo.LogEventChallengeFail("RACE", curStageId);
        }
    }

    // challenge fail popup
    public void OnTapToContinue()
    {
        UI.Instance.challengeFail.gameObject.SetActive(false);

        // This cohort returns straight to the main screen; other players see the race complete
        // panel in its failed state.
        if(VoodooSauce.GetPlayerCohort() == "ADD_RACE_IN_CHALLENGE") {
            GameController.bShowChallenge = true;

            OnGoMain();
        } else {
            UI.Instance.challengeComplete.ShowRaceFailOnComplete();
        }
    }

    // 다음 스테이지
    public void OnNextStage()
    {
        // Flags an immediate race start before going to main; OnTryAgain does the same.
        GameController.bBeginRaceImmediately = true;
        OnGoMain();
    }

    // 다시하기
    public void OnTryAgain()
    {
        GameController.bBeginRaceImmediately = true;
        OnGoMain();
    }

    // skip track
    public void OnSkipTrack()
    {
        // Nothing happens when no rewarded video is ready.
        if (VoodooSauce.IsRewardedVideoAvailable()) {
            GameInfo.Instance.ForceNoAds = true;                
            VoodooSauce.ShowRewardedVideo((isComplete) => {
                // A finished video counts as a clear: the stage is stored as cleared, the next
                // stage is saved and an immediate race start is flagged. An unfinished video just
                // returns to main.
                if (isComplete) {
                    GameInfo.LogEventRaceSkip(curStageId);

                    curInfo.AsClear();

                    IncreaseStage();

                    GameController.bBeginRaceImmediately = true;
                    OnGoMain();
                } else {
                    OnGoMain();
                }
            });
        }
    }


    // 다시하기, 메인 코루틴
    IEnumerator GoToMain() {
        // Waits one second before returning to main.
        yield return new WaitForSeconds(1.0f);

        OnGoMain();

        StopCoroutine("GoToMain");
    }

    // 메인으로 이동
    public void OnGoMain()
    {
        UI.Instance.fade.gameObject.SetActive(true);
        GameController.Instance.SetGameState(GameController.State.END);
        // Zeroing followSpeed halts the player's spline follower before the end state takes over.
        Player.Instance.spline.followSpeed = 0f;

        GameController.Instance.gamestateEnd.OnGoMain();
    }

    // resume ai
    public void OnRevive() 
    {
        GameInfo.LogEventChallengeRevive("RACE", curStageId);
        UIChallenge.prevStageId = 0;

        // resume ai
        for (int i=0;i < aiList.Count;i++) {
            // Resumes the AIs paused by OnDead.
            aiList[i].ResumeMove();
        }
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
        // Counts the table entries whose IsCleared reports true, so the result lies between 0 and
        // GetTableCount.
        foreach (KeyValuePair<int, RaceTable> item in table) {
            if (item.Value.IsCleared()) {
                count++;
            }
        }
        return count;
    }

    // 마지막 스테이지까지 클리어했는지?
    public bool IsLastStageCleared()
    {
        // Looks up the entry keyed by the table count, which is stage 30 while the keys run from 1
        // to 30.
        RaceTable info = table[GetTableCount()];
        if (info != null) {
            return info.IsCleared();
        }
        return false;
    }

    public void CalculateRank()
    {
        // Ranks are 1-based: after sorting, the leader gets SetRank(1).
        ranking.Sort(new PlayerComparer());
        for (int i=0;i < ranking.Count;i++) {
            ranking[i].SetRank(i+1);
        }
    }

    public void UpdatePlayerProgress()
    {
        // Progress is the player's race progress divided by the stage's spline count, clamped to
        // 0..1. For example, 2.0 over 4 splines gives 0.5.
        float progress = Player.Instance.GetCurrentRaceProgress() / this.GetStageListLength();
        if (progress < 0.0f) {
            progress = 0.0f;
        }
        if (progress > 1.0f) {
            progress = 1.0f;
        }

        if(VoodooSauce.GetPlayerCohort() == "CHANGE_UI_SKIN") {
            Vector3 gap = UI.Instance.ingame.raceCurrentPosToNew.rectTransform.localPosition - UI.Instance.ingame.raceCurrentPosFromNew.rectTransform.localPosition;
            // Only the x of the From-to-To gap is scaled, so the marker slides horizontally while
            // its y and z match To. With From x -100, To x 100 and progress 0.5, x lands at 0.
            gap.x *= progress;
            UI.Instance.ingame.raceCurrentPosNew.rectTransform.localPosition = UI.Instance.ingame.raceCurrentPosFromNew.rectTransform.localPosition + gap;

            UI.Instance.ingame.UpdateRaceNewAIProgress();
        } else {
            // Same interpolation applied to the older progress bar.
            Vector3 gap = UI.Instance.ingame.raceCurrentPosTo.rectTransform.localPosition - UI.Instance.ingame.raceCurrentPosFrom.rectTransform.localPosition;
            gap.x *= progress;
            UI.Instance.ingame.raceCurrentPos.rectTransform.localPosition = UI.Instance.ingame.raceCurrentPosFrom.rectTransform.localPosition + gap;
        }
    }

    public void ClearAIList()
    {
        dcUtil.Log("RaceManager.ClearAIList");
        // Destroys the AIs created by StartMission and then clears aiList and the ranking.
        foreach (AI ai in aiList) {
            Destroy(ai.gameObject);
        }

        aiList.Clear();
        // StartMission appends to ranking without clearing it, so this must run before the next
        // race to drop the old entries.
        ranking.Clear();
    }

    public void ShowCreatedRes()
    {
        // Showing and hiding act only once the race map is flagged as loaded; otherwise nothing
        // changes.
        if(UI.Instance.challengeMap.bLoadedRaceMap) {
            foreach (AI ai in aiList) {
                ai.gameObject.SetActive(true);
            }

            StageManager.Instance.ShowMapsList();
        }
    }

    public void HideCreatedRes()
    {
        if(UI.Instance.challengeMap.bLoadedRaceMap) {
            foreach (AI ai in aiList) {
                ai.gameObject.SetActive(false);
            }

            StageManager.Instance.HideMapsList();
        }
    }
}
