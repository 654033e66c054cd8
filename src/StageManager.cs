/*
 * Builds the track as a chain of spline segments, each placed at the last point of the one before
 * it and facing along that segment's last two points. LoadMaps instantiates every segment array
 * once into a pool under this object. Init deactivates that pool, resets the counters and starts
 * the chain list with the origin. Endless play then draws pooled segments level by level through
 * GetPrefab and the per-level pools, while the challenge methods make fresh copies from a prefab
 * queue and attach a goal line chosen by game mode. GetNextMap drops the head of the chain and
 * deactivates it a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Dreamteck.Splines;

/// <summary>
/// NORMAL is regular play; the others are development switches.
/// </summary>
public enum DEVMODE
{
    NORMAL,
    UI,
    /// <summary>
    /// TESTMAP makes LoadMaps fill all ten level slots from testMaps.
    /// </summary>
    TESTMAP,
    GREENBG
}

public class StageManager : MonoSingleton<StageManager>
{
    /// <summary>
    /// Only TESTMAP is read in this class; it changes which arrays LoadMaps pools.
    /// </summary>
    public DEVMODE devMode;
    /// <summary>
    /// When set, endless generation draws from testMaps at random, instantiates a new copy for each
    /// segment and skips Map.Init.
    /// </summary>
    public bool testMode;

    /// <summary>
    /// Start segment of every chain; Init puts it at list[0]. SetOriginNormal and
    /// SetOriginAnimation switch it between the two variants below and activate only the chosen
    /// one.
    /// </summary>
    public SplineComputer origin;
    public SplineComputer originNormal;
    public SplineComputer originTest;
    
    public SplineComputer[] testMaps;
    /// <summary>
    /// Segment prefabs per level, set 1 as gate1_x and set 2 as gate2_x. LoadMaps replaces their
    /// elements with pooled instances in place, so after it runs these arrays hold instances, not
    /// prefabs.
    /// </summary>
    public SplineComputer[] endless_gate1_1;
    public SplineComputer[] endless_gate1_2;
    public SplineComputer[] endless_gate1_3;
    public SplineComputer[] endless_gate1_4;
    public SplineComputer[] endless_gate1_5;
    public SplineComputer[] endless_gate2_1;
    public SplineComputer[] endless_gate2_2;
    public SplineComputer[] endless_gate2_3;
    public SplineComputer[] endless_gate2_4;

    /// <summary>
    /// Used for both sets when the player cohort is one of the two coin cohorts.
    /// </summary>
    public SplineComputer[] endless_coin1_1;
    public SplineComputer[] endless_coin1_2;
    public SplineComputer[] endless_coin1_3;
    public SplineComputer[] endless_coin1_4;
    public SplineComputer[] endless_coin1_5;

    /// <summary>
    /// Active level slots chosen by LoadMaps: endless_1_x is set 1 and endless_2_x is set 2, with x
    /// the level. They alias the serialized arrays above rather than copying them, except for the
    /// clones made in TESTMAP.
    /// </summary>
    SplineComputer[] endless_1_1;
    SplineComputer[] endless_1_2;
    SplineComputer[] endless_1_3;
    SplineComputer[] endless_1_4;
    SplineComputer[] endless_1_5;
    SplineComputer[] endless_2_1;
    SplineComputer[] endless_2_2;
    SplineComputer[] endless_2_3;
    SplineComputer[] endless_2_4;
    SplineComputer[] endless_2_5;

    /// <summary>
    /// Anchor for the next placement: its last two spline points give the start position and
    /// heading, so it needs at least two points.
    /// </summary>
    public SplineComputer lastGenerateMap;

    /// <summary>
    /// generateLevel runs 1–5 and picks the draw pool. curLap counts passes through the five levels
    /// (1–2), curSet picks which slot set refills the pools (1–2) and curGoalLine indexes goalline
    /// (0–3). generateCount counts the segments placed since Init; a goal is attached only when it
    /// is above zero.
    /// </summary>
    private int generateLevel = 1;
    private int generateCount;
    private int curSet = 1;
    private int curLap = 1;
    private int curGoalLine = 0;
    /// <summary>
    /// Init sets this to 2 in STAGE mode; otherwise it keeps its previous value.
    /// </summary>
    public int guideArrowCount = 0;

    public GameObject guideArrow;
    /// <summary>
    /// Indexed by curGoalLine (0–3) in endless play and by the fixed indices 0, 1, 3 and 4 in the
    /// challenge methods, so those paths need at least five entries.
    /// </summary>
    public GameObject[] goalline;
    
    public StageInfo[] stageModeList;
    public GameObject minimaps;
    /// <summary>
    /// Indexed by Map.minimapId minus one, so ids are 1-based: id 3 takes minimapList[2]. An id of
    /// 0, or one above the array length, throws in LoadMaps.
    /// </summary>
    public SplineComputer[] minimapList;

    /// <summary>
    /// The placed chain in travel order: list[0] is the segment being run (the origin right after
    /// Init) and later entries lie ahead.
    /// </summary>
    List<SplineComputer> list = new List<SplineComputer>();
    /// <summary>
    /// Draw pools for levels 1–5. GetPrefab removes a random entry and RefillMaplist refills a pool
    /// only once it is empty, so each segment of a level comes up once before any repeats.
    /// </summary>
    List<SplineComputer> mapList1 = new List<SplineComputer>();
    List<SplineComputer> mapList2 = new List<SplineComputer>();
    List<SplineComputer> mapList3 = new List<SplineComputer>();
    List<SplineComputer> mapList4 = new List<SplineComputer>();
    List<SplineComputer> mapList5 = new List<SplineComputer>();
    List<SplineComputer> testMapList = new List<SplineComputer>();
    /// <summary>
    /// FIFO queue of challenge prefabs, refilled with the whole prefabs array in order whenever it
    /// runs empty; it carries over between calls until InitMaps clears it.
    /// </summary>
    List<SplineComputer> challengeMapList = new List<SplineComputer>();

    public int challengeLastStage = 0;
    public bool bChallengeClear = false;

    public Camera newMainUICamera;

    private void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        // Loaded once: this manager outlives scene reloads, so Awake does not run again.
        if (!GameInfo.Instance.dontLoadMap) LoadMaps();

        // The UI-skin cohort swaps in the animated origin before any Init, because Init starts the
        // chain with whatever origin holds.
        if (VoodooSauce.GetPlayerCohort() == "CHANGE_UI_SKIN")
            SetOriginAnimation();

    }

    /// <summary>
    /// Takes effect on the chain only at the next Init, which copies origin into list[0] and
    /// lastGenerateMap.
    /// </summary>
    public void SetOriginNormal()
    {
        origin = originNormal;
        originNormal.gameObject.SetActive(true);
        originTest.gameObject.SetActive(false);
    }

    public void SetOriginAnimation()
    {
        origin = originTest;
        originNormal.gameObject.SetActive(false);
        originTest.gameObject.SetActive(true);
    }

    public void LoadMaps()
    {
        dcUtil.Log("StageManager::LoadMaps");

        // endless_1_1 is testMaps itself and levels 2–5 get shallow clones, so each level pools
        // its own instances while the set-2 slots alias the set-1 ones. Because endless_1_1 shares
        // testMaps, pooling also overwrites the elements of testMaps with instances.
        if (devMode == DEVMODE.TESTMAP)
        {
            endless_1_1 = testMaps;
            endless_1_2 = (SplineComputer[])testMaps.Clone();
            endless_1_3 = (SplineComputer[])testMaps.Clone();
            endless_1_4 = (SplineComputer[])testMaps.Clone();
            endless_1_5 = (SplineComputer[])testMaps.Clone();
            endless_2_1 = endless_1_1;
            endless_2_2 = endless_1_2;
            endless_2_3 = endless_1_3;
            endless_2_4 = endless_1_4;
            endless_2_5 = endless_1_5;
        }
        else
        {
            string playerCohort = VoodooSauce.GetPlayerCohort();
            // Exact string comparison against the cohort name; any other cohort falls through to
            // the gate arrays.
            if (playerCohort == "ADD_COLLECTABLE COINS(MOVEMENT)" || playerCohort== "ADD_COLLECTABLE COINS(STOP)")
            {
                endless_1_1 = endless_coin1_1;
                endless_1_2 = endless_coin1_2;
                endless_1_3 = endless_coin1_3;
                endless_1_4 = endless_coin1_4;
                endless_1_5 = endless_coin1_5;
                endless_2_1 = endless_coin1_1;
                endless_2_2 = endless_coin1_2;
                endless_2_3 = endless_coin1_3;
                endless_2_4 = endless_coin1_4;
                endless_2_5 = endless_coin1_5;
            }
            else
            {
                endless_1_1 = endless_gate1_1;
                endless_1_2 = endless_gate1_2;
                endless_1_3 = endless_gate1_3;
                endless_1_4 = endless_gate1_4;
                endless_1_5 = endless_gate1_5;
                endless_2_1 = endless_gate2_1;
                endless_2_2 = endless_gate2_2;
                endless_2_3 = endless_gate2_3;
                endless_2_4 = endless_gate2_4;
                // Set 2 has no level-5 array of its own, so endless_2_5 shares endless_gate1_5 and
                // both sets use the same pooled instances at level 5.
                endless_2_5 = endless_gate1_5;
            }
        }
        // The set holds array references, so an array that several slots share (a level's two sets
        // in test mode and with the coin arrays) is instantiated only once; each level keeps its own
        // instances, since consecutive segments come from consecutive levels.
        var maps = new HashSet<SplineComputer[]>();
        maps.Add(endless_1_1);
        maps.Add(endless_1_2);
        maps.Add(endless_1_3);
        maps.Add(endless_1_4);
        maps.Add(endless_1_5);
        maps.Add(endless_2_1);
        maps.Add(endless_2_2);
        maps.Add(endless_2_3);
        maps.Add(endless_2_4);
        // endless_2_5 is the same array as endless_1_5 in every branch above, so adding
        // endless_1_5 here covers that slot.
        maps.Add(endless_1_5);

        foreach (var map in maps)
        {
            for (int i = 0; i < map.Length; ++i)
            {
                // Replaces the prefab reference with an instance parented under this manager,
                // keeping the prefab's local transform values; GetPrefab later hands out and moves
                // this instance.
                map[i] = Instantiate(map[i], transform, false);

                if (map[i].GetComponent<Map>())
                    map[i].GetComponent<Map>().minimap = minimapList[map[i].GetComponent<Map>().minimapId-1];
            }
        }
    }

    /// <summary>
    /// Returns every pooled instance to the inactive state and empties the chain and all draw
    /// pools; arrays shared by several slots are visited again. Copies made with Instantiate by the
    /// challenge and test paths are not in these arrays and are not touched here.
    /// </summary>
    public void InitMaps()
    {
        SplineComputer[][] mapArray = new SplineComputer[][] { endless_1_1, endless_1_2, endless_1_3, endless_1_4, endless_1_5, endless_2_1, endless_2_2, endless_2_3, endless_2_4, endless_2_5};
        for (int i = 0; i < mapArray.Length; i++)
        {
            for (int i2 = 0; i2 < mapArray[i].Length; i2++)
            {
                if (mapArray[i][i2].GetComponent<Map>())
                    mapArray[i][i2].GetComponent<Map>().ReleaseTemp();

                mapArray[i][i2].gameObject.SetActive(false);
            }
        }
        list.Clear();

        mapList1.Clear();
        mapList2.Clear();
        mapList3.Clear();
        mapList4.Clear();
        mapList5.Clear();

        challengeMapList.Clear();
    }

    public void Init()
    {
        dcUtil.Log("StageManager::Start");
        // Cancels pending generation, challenge routines and delayed deactivations from the
        // previous run, so none of them append to or disable the chain rebuilt below.
        StopAllCoroutines();

        InitMaps();
        
        generateLevel = 1;
        generateCount = 0;
        curSet = 1;
        curLap = 1;
        curGoalLine = 0;

        if (GameLogic.gameMode == GameMode.STAGE)
        {
            // The PlayerPrefs default of 0 gives a fresh install the arrows; once the stored value
            // exceeds 3 the count keeps what it held before.
            if (PlayerPrefs.GetInt("ShowGuideArrow", 0) <= 3)
                this.guideArrowCount = 2;
        }

        // origin is reused on every run and becomes both the anchor and list[0] again; it must
        // have a Map component for the call below.
        lastGenerateMap = origin;
        list.Clear();
        list.Add(origin);
        origin.GetComponent<Map>().UpdateMaterial(false);

        // Clearing first makes RefillMaplist, which fills only empty pools, reload all five from
        // set 1, since curSet was just reset.
        ClearMaplist();
        RefillMaplist();
    }

    /// <summary>
    /// Starts generation only while the chain holds at most two segments, for example the origin
    /// plus one ahead. With three or more the call does nothing, and the request is not queued.
    /// </summary>
    public void Generate(int count, float delay = 0)
    {
        if (list.Count <= 2)
            StartCoroutine(GenerateMap(count, delay));
    }
    
    /// <summary>
    /// Places count segments, with a short wait after each one. A null prefab is skipped, but it
    /// still uses up one of the count iterations.
    /// </summary>
    IEnumerator GenerateMap(int count, float delay)
    {
        if (lastGenerateMap == null)
            dcUtil.Log("lastGenerateMap is null");

        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        for (int i = 0; i < count; i++)
        {
            dcUtil.Log("GenerateMap!");

            SplineComputer prefab = null;
            if (testMode)
                prefab = GetTestPrefab();
            else
                prefab = GetPrefab();

            if (prefab == null) continue;
            
            // Endless play places segments with the jump variant, which leaves a gap before each
            // segment after the first.
            GenerateMapEndlessTransitionJump(prefab);

            yield return new WaitForSeconds(0.001f);
        }
    }
    
    /// <summary>
    /// Contiguous placement: the new segment starts exactly at the last point of the previous one.
    /// Outside testMode the pooled instance itself is activated and moved rather than copied.
    /// </summary>
    void GenerateMapEndless(SplineComputer prefab)
    {
        SplineComputer map = null;
        if (testMode)
            map = Instantiate(prefab);
        else
            map = prefab;

        map.gameObject.SetActive(true);

        SplinePoint lastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
        SplinePoint prevLastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
        map.transform.position = lastPos.position;

        // The heading is the chord of the last two points. For example, a last point of (0,0,10)
        // and a previous point of (0,0,8) give dir (0,0,1), so the segment faces +Z.
        Vector3 dir = (lastPos.position - prevLastPos.position).normalized;
        map.transform.rotation = Quaternion.LookRotation(dir);

        Map m = map.GetComponent<Map>();
        if (m != null)
        {
            if (!testMode)
                m.Init();
            
            // The first segment after Init gets no goal line, since generateCount is still 0.
            if (generateCount > 0)
            {
                GameObject goal = Instantiate(goalline[curGoalLine], map.transform);
                if (goal)
                {
                    m.goalLine = goal;
                    // Vector3.back * -100 is world (0,0,100); the goal waits there until the tween
                    // below snaps it onto the start of the segment one second later.
                    goal.transform.position = Vector3.back * -100f;
                    goal.GetComponent<SplinePositioner>().computer = map;
                    goal.GetComponent<GoalLine>().SetMaterial(m.line);
                    DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
                    {
                        goal.GetComponent<SplinePositioner>().SetPercent(0);
                    });
                }
            }
        }

        // Level cycle, starting from level 1, lap 1, set 1: after 5 segments the level wraps to 1,
        // curLap becomes 2 and curGoalLine becomes 1. After 10 segments the lap wraps, curSet
        // becomes 2, the pools are cleared and curGoalLine is 2. After 20 segments curSet and
        // curGoalLine are back at 1 and 0.
        generateLevel++;
        if (generateLevel > 5)
        {
            generateLevel = 1;
            curLap++;
            if (curLap > 2)
            {
                curLap = 1;
                curSet++;
                if (curSet > 2)
                {
                    curSet = 1;
                }

                // Emptying the pools makes the next GetPrefab refill them from the set just
                // selected.
                ClearMaplist();
            }

            curGoalLine++;
            if (curGoalLine > 3)
                curGoalLine = 0;
        }
        
        generateCount++;

        list.Add(map);
        lastGenerateMap = map;
    }
    
    /// <summary>
    /// Uses the same anchoring and level cycle as GenerateMapEndless. Each segment after the first
    /// is also pushed 100 units ahead along the heading and 10 units down. Map setup and the jump
    /// prefab are deferred half a second, while the counters and the chain update at once.
    /// </summary>
    void GenerateMapEndlessTransitionJump(SplineComputer prefab)
    {
        SplineComputer map = null;
        if (testMode)
            map = Instantiate(prefab);
        else
            map = prefab;

        map.gameObject.SetActive(true);

        SplinePoint lastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
        SplinePoint prevLastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
        map.transform.position = lastPos.position;

        Vector3 dir = (lastPos.position - prevLastPos.position).normalized;
        map.transform.rotation = Quaternion.LookRotation(dir);

        if (generateCount > 0)
        {
            // For example, a last point of (0,0,50) with heading +Z puts the segment start at
            // (0,-10,150).
            map.transform.position += dir * 100f;
            map.transform.position += Vector3.down * 10f;
        }
        // The counters and list below advance now, so GetPrefab and the next placement do not wait
        // for this callback.
        DOTween.Sequence().AppendInterval(0.5f).AppendCallback(()=>
        {
            Map m = map.GetComponent<Map>();
            if (m != null)
            {
                if (!testMode)
                    m.Init();

                if (m.levelJumpPrefab != null)
                {
                    GameObject goal = Instantiate(m.levelJumpPrefab, map.transform);
                    if (goal)
                    {
                        m.goalLine = goal;
                        // Wide roads (roadWidth 2.5 or more) get the jump stretched 1.3 times on
                        // local X; it is then placed at percent 1, the end of this segment.
                        if (m.roadWidth >= 2.5f)
                        {
                            goal.transform.localScale = new Vector3(1.3f, 1f, 1f);
                        }
                        goal.GetComponent<SplinePositioner>().computer = map;
                        goal.GetComponent<SplinePositioner>().SetPercent(1);
                    }
                }
            }
        });

        generateLevel++;
        if (generateLevel > 5)
        {
            generateLevel = 1;
            curLap++;
            if (curLap > 2)
            {
                curLap = 1;
                curSet++;
                if (curSet > 2)
                {
                    curSet = 1;
                }

                ClearMaplist();
            }

            curGoalLine++;
            if (curGoalLine > 3)
                curGoalLine = 0;
        }

        generateCount++;

        list.Add(map);
        lastGenerateMap = map;
    }
    
    /// <summary>
    /// Always makes a new copy of prefab and uses goalline[0]. Unlike the endless generators it
    /// leaves generateLevel, curLap, curSet and curGoalLine alone and advances only generateCount.
    /// </summary>
    public void GenerateChallengeMap(SplineComputer prefab)
    {
        SplineComputer map = Instantiate(prefab);
        map.gameObject.SetActive(true);

        dcUtil.Log(lastGenerateMap.name);
        
        SplinePoint lastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
        SplinePoint prevLastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
        map.transform.position = lastPos.position;
        
        Vector3 dir = (lastPos.position - prevLastPos.position).normalized;
        map.transform.rotation = Quaternion.LookRotation(dir);

        Map m = map.GetComponent<Map>();
        if (m != null)
        {
            m.Init();
            if (generateCount > 0)
            {
                GameObject goal = Instantiate(goalline[0], map.transform);
                if (goal)
                {
                    m.goalLine = goal;
                    goal.transform.position = Vector3.back * -100f;
                    goal.GetComponent<SplinePositioner>().computer = map;
                    goal.GetComponent<GoalLine>().SetMaterial(m.line);
                    DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
                    {
                        goal.GetComponent<SplinePositioner>().SetPercent(0);
                    });
                }
            }
        }
        
        generateCount++;

        list.Add(map);
        lastGenerateMap = map;
    }

    /// <summary>
    /// Asynchronous wrapper: callback runs after the last of count segments has been placed, and a
    /// null callback is allowed.
    /// </summary>
    public void GenerateChallengeMap(SplineComputer[] prefabs, int count, System.Action callback = null)
    {
        dcUtil.Log(string.Format("GenerateChallengeMap - prefabs:{0}, count:{1}", prefabs.Length, count));

        StartCoroutine(GenerateChallengeMapRoutine(prefabs, count, callback));
    }

    IEnumerator GenerateChallengeMapRoutine(SplineComputer[] prefabs, int count, System.Action callback)
    {
        dcUtil.Log("GenerateChallengeMapRoutine");
        for (int i = 0; i < count; i++)
        {
            SplineComputer map = null;

            // Prefabs are consumed in array order and wrap: with 3 prefabs and count 5 this places
            // 0, 1, 2, 0, 1 and leaves prefab 2 queued for the next call. An empty prefabs array
            // makes challengeMapList[0] throw.
            if (challengeMapList.Count == 0)
            {
                for (int i2 = 0; i2 < prefabs.Length; i2++)
                {
                    challengeMapList.Add(prefabs[i2]);
                }
            }

            SplineComputer prefab = challengeMapList[0];
            challengeMapList.RemoveAt(0);

            map = Instantiate(prefab);
            map.gameObject.SetActive(true);

            dcUtil.Log(lastGenerateMap.name);

            SplinePoint lastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
            SplinePoint prevLastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
            map.transform.position = lastPos.position;

            Vector3 dir = (lastPos.position - prevLastPos.position).normalized;
            map.transform.rotation = Quaternion.LookRotation(dir);

            Map m = map.GetComponent<Map>();
            if (m != null)
            {
                m.Init();
                if (generateCount > 0)
                {
                    // The default goal is index 3; each mode block may override it, and -1 means
                    // no goal on this segment. Only one block can match, since gameMode holds a
                    // single value.
                    int goalIdx = 3;
                    // 스피드 모드
                    if (GameLogic.gameMode == GameMode.SPEED && SpeedManager.Instance.curInfo.value == generateCount)
                    {
                        goalIdx = 4;
                    }
                    // 레이스 모드
                    if (GameLogic.gameMode == GameMode.RACE)
                    {
                        // Race puts goal 4 only on the segment placed while generateCount equals
                        // the stage list length, and no goal on the others.
                        if (RaceManager.Instance.GetStageListLength() == generateCount)
                        {
                            goalIdx = 4;
                        }
                        else
                        {
                            goalIdx = -1;
                        }
                    }
                    // 2track 모드
                    if (GameLogic.gameMode == GameMode.TWOTRACK)
                    {
                        // With 3 prefabs and generateCount starting at 0 after Init, the goal
                        // lands on the segment placed when generateCount is 3, the fourth of the
                        // run.
                        if (prefabs.Length == generateCount)
                        {
                            goalIdx = 4;
                        }
                        else
                        {
                            goalIdx = -1;
                        }
                    }
                    // word 모드
                    if (GameLogic.gameMode == GameMode.WORD)
                    {
                        goalIdx = 1;
                    }

                    if (goalIdx >= 0)
                    {
                        GameObject goal = Instantiate(goalline[goalIdx], map.transform);
                        if (goal)
                        {
                            m.goalLine = goal;
                            goal.transform.position = Vector3.back * -100f;

                            if (GameLogic.gameMode == GameMode.RACE)
                            {
                                // Race goals are enlarged uniformly by a factor of 1.5.
                                goal.transform.localScale = Vector3.one * 1.5f;
                            }

                            goal.GetComponent<SplinePositioner>().computer = map;
                            goal.GetComponent<GoalLine>().SetMaterial(m.line);
                            DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
                            {
                                goal.GetComponent<SplinePositioner>().SetPercent(0);
                            });
                        }
                    }
                }
            }

            generateCount++;

            list.Add(map);
            lastGenerateMap = map;

            // Waiting one physics step between segments spreads the instantiation over several
            // frames.
            yield return new WaitForFixedUpdate();
        }
        
        callback?.Invoke(); // 맵 generate 완료 후 callback
    }

    /// <summary>
    /// Synchronous variant of the routine. It has no frame waits, handles STAGEMODE together with
    /// TWOTRACK, and positions the goal at percent 0 at once rather than after a second.
    /// </summary>
    public void GenerateChallengeMapImmediately(SplineComputer[] prefabs, int count)
    {
        dcUtil.Log("GenerateChallengeMapImmediately");
        for (int i = 0; i < count; i++)
        {
            SplineComputer map = null;

            if (challengeMapList.Count == 0)
            {
                for (int i2 = 0; i2 < prefabs.Length; i2++)
                {
                    challengeMapList.Add(prefabs[i2]);
                }
            }

            SplineComputer prefab = challengeMapList[0];
            challengeMapList.RemoveAt(0);
            
            map = Instantiate(prefab);
            map.gameObject.SetActive(true);

            dcUtil.Log(lastGenerateMap.name);

            SplinePoint lastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
            SplinePoint prevLastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
            map.transform.position = lastPos.position;

            Vector3 dir = (lastPos.position - prevLastPos.position).normalized;
            map.transform.rotation = Quaternion.LookRotation(dir);
            // Rebuilds the spline for its new transform within this call, since the loop moves
            // straight on to setup and the next placement without yielding a frame.
            map.RebuildImmediate();

            Map m = map.GetComponent<Map>();
            if(m!=null)
            {
                m.Init();
                if (generateCount > 0)
                {
                    int goalIdx = 3;
                    // 스피드 모드
                    if (GameLogic.gameMode == GameMode.SPEED && SpeedManager.Instance.curInfo.value == generateCount)
                    {
                        goalIdx = 4;
                    }
                    // 레이스 모드
                    if (GameLogic.gameMode == GameMode.RACE)
                    {
                        if(RaceManager.Instance.GetStageListLength() == generateCount)
                        {
                            goalIdx = 4;
                        }
                        else
                        {
                            goalIdx = -1;
                        }
                    }
                    // 2track & stage 모드
                    if (GameLogic.gameMode == GameMode.TWOTRACK || GameLogic.gameMode == GameMode.STAGEMODE)
                    {
                        if (prefabs.Length == generateCount)
                        {
                            goalIdx = 4;
                        }
                        else
                        {
                            goalIdx = -1;
                        }
                    }
                    // word 모드
                    if (GameLogic.gameMode == GameMode.WORD)
                    {
                        goalIdx = 1;
                    }
                    if(goalIdx >= 0)
                    {
                        GameObject goal = Instantiate(goalline[goalIdx], map.transform);
                        if (goal)
                        {
                            m.goalLine = goal;
                            goal.transform.position = Vector3.back * -100f;

                            if (GameLogic.gameMode == GameMode.RACE)
                            {
                                goal.transform.localScale = Vector3.one * 1.5f;
                            }

                            goal.GetComponent<SplinePositioner>().computer = map;
                            goal.GetComponent<GoalLine>().SetMaterial(m.line);
                            goal.GetComponent<SplinePositioner>().SetPercent(0);
                        }
                    }
                }
            }

            generateCount++;

            list.Add(map);
            lastGenerateMap = map;
        }
    }

    /// <summary>
    /// Places one fresh copy as the final segment. RACE, TWOTRACK and STAGEMODE get goal 4 with no
    /// count check, SPEED gets 4 only when its target matches generateCount, WORD gets 1 and other
    /// modes get 3. No branch yields -1, so a goal is attached whenever generateCount is above
    /// zero.
    /// </summary>
    public void GenerateStageEndImmediately(SplineComputer prefab)
    {
        dcUtil.Log("GenerateMapImmediately");
        SplineComputer map = Instantiate(prefab);
        map.gameObject.SetActive(true);

        dcUtil.Log(lastGenerateMap.name);

        SplinePoint lastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
        SplinePoint prevLastPos = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
        map.transform.position = lastPos.position;

        Vector3 dir = (lastPos.position - prevLastPos.position).normalized;
        map.transform.rotation = Quaternion.LookRotation(dir);
        map.RebuildImmediate();

        Map m = map.GetComponent<Map>();
        if (m != null)
        {
            m.Init();
            if (generateCount > 0)
            {
                int goalIdx = 3;
                // 스피드 모드
                if (GameLogic.gameMode == GameMode.SPEED && SpeedManager.Instance.curInfo.value == generateCount)
                {
                    goalIdx = 4;
                }
                // 레이스 모드
                if (GameLogic.gameMode == GameMode.RACE)
                {
                    goalIdx = 4;
                }
                // 2track & stage 모드
                if (GameLogic.gameMode == GameMode.TWOTRACK || GameLogic.gameMode == GameMode.STAGEMODE)
                {
                    goalIdx = 4;
                }
                // word 모드
                if (GameLogic.gameMode == GameMode.WORD)
                {
                    goalIdx = 1;
                }
                if (goalIdx >= 0)
                {
                    GameObject goal = Instantiate(goalline[goalIdx], map.transform);
                    if (goal)
                    {
                        m.goalLine = goal;
                        goal.transform.position = Vector3.back * -100f;

                        if (GameLogic.gameMode == GameMode.RACE)
                        {
                            goal.transform.localScale = Vector3.one * 1.5f;
                        }

                        goal.GetComponent<SplinePositioner>().computer = map;
                        goal.GetComponent<GoalLine>().SetMaterial(m.line);
                        goal.GetComponent<SplinePositioner>().SetPercent(0);
                    }
                }
            }
        }

        generateCount++;

        list.Add(map);
        lastGenerateMap = map;
    }

    /// <summary>
    /// Copies the PathGenerator size of list[1] onto origin so that origin matches the next
    /// segment; this reads list[1] as the segment after origin, which holds while origin is still
    /// the head.
    /// </summary>
    public void ChangeOriginSize()
    {
        if (list.Count < 2) return;

        if (origin != null && list[1] != null && origin.GetComponent<PathGenerator>() != null && list[1].GetComponent<PathGenerator>() != null)
        {
            origin.GetComponent<PathGenerator>().size = list[1].GetComponent<PathGenerator>().size;
        }
        
    }

    /// <summary>
    /// Random draw without replacement from testMaps, refilling when exhausted; maplist aliases
    /// testMapList, so the refill also fills the list being drawn from. An empty testMaps makes
    /// maplist[0] throw.
    /// </summary>
    SplineComputer GetTestPrefab()
    {
        SplineComputer comp;

        List<SplineComputer> maplist = testMapList;
        if (testMapList.Count == 0)
        {
            for (int i = 0; i < testMaps.Length; ++i)
            {
                testMapList.Add(testMaps[i]);
            }
        }

        int index = Random.Range(0, maplist.Count);
        comp = maplist[index];
        maplist.RemoveAt(index);

        return comp;
    }

    /// <summary>
    /// Picks the pool for the current generateLevel, falling back to level 1 for out-of-range
    /// values, and refills empty pools before drawing. The draw therefore fails only when the slot
    /// array itself is empty.
    /// </summary>
    SplineComputer GetPrefab()
    {
        SplineComputer comp;

        List<SplineComputer> maplist = null;
        switch (generateLevel)
        {
            case 1: maplist = mapList1; break;
            case 2: maplist = mapList2; break;
            case 3: maplist = mapList3; break;
            case 4: maplist = mapList4; break;
            case 5: maplist = mapList5; break;
            default:
                maplist = mapList1;
                break;
        }

        RefillMaplist();

        // Random.Range with ints excludes the upper bound, so index falls in 0..Count-1.
        int index = Random.Range(0, maplist.Count);
        comp = maplist[index];
        maplist.RemoveAt(index);

        return comp;
    }

    void ClearMaplist()
    {
        mapList1.Clear();
        mapList2.Clear();
        mapList3.Clear();
        mapList4.Clear();
        mapList5.Clear();
    }

    /// <summary>
    /// Fills only the pools that are empty, from set 1 or set 2 according to curSet (any other
    /// value keeps set 1), so partly drawn pools keep their remaining entries.
    /// </summary>
    void RefillMaplist()
    {
        SplineComputer[][] set1Maps = new SplineComputer[][] { endless_1_1, endless_1_2, endless_1_3, endless_1_4, endless_1_5 };
        SplineComputer[][] set2Maps = new SplineComputer[][] { endless_2_1, endless_2_2, endless_2_3, endless_2_4, endless_2_5 };

        List<SplineComputer>[] maplistArray = new List<SplineComputer>[] { mapList1, mapList2, mapList3, mapList4, mapList5 };
        SplineComputer[][] loadArray = set1Maps;

        switch (curSet)
        {
            case 1: loadArray = set1Maps; break;
            case 2: loadArray = set2Maps; break;
        }

        for (int i = 0; i < 5; i++)
        {
            if (maplistArray[i].Count == 0)
            {
                for (int j = 0; j < loadArray[i].Length; j++)
                {
                    maplistArray[i].Add(loadArray[i][j]);
                }
            }
        }

    }
    
    /// <summary>
    /// Advances the chain: removes the head, schedules it for deactivation and returns the new
    /// head. For example, [origin, A, B] becomes [A, B] and A is returned; with a single entry
    /// left, list[0] throws after the removal.
    /// </summary>
    public SplineComputer GetNextMap()
    {
        DisablePassedMap();

        return list[0];
    }

    /// <summary>
    /// Looks at list[level] without changing the chain; level counts from the head, so 0 is the
    /// current segment. Returns null past the end, and level must not be negative.
    /// </summary>
    public SplineComputer GetNextMap(int level)
    {
        if (!IsExistNextMap(level)) return null;
        
        return list[level];
    }

    /// <summary>
    /// True when index is below the chain length.
    /// </summary>
    public bool IsExistNextMap(int index)
    {
        if (list.Count <= index)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Removes the head at once so that list lookups move on, while deactivation waits in
    /// OnDisablePassedMap; an empty chain throws here.
    /// </summary>
    public void DisablePassedMap()
    {
        SplineComputer map = list[0];
        list.RemoveAt(0);
        StartCoroutine(OnDisablePassedMap(map));
    }

    IEnumerator OnDisablePassedMap(SplineComputer map)
    {
        yield return new WaitForSeconds(1f); //캐릭터가 다음 맵으로 넘어가기 전에 이전 맵을 지우면 넘어갈때 펑하고 사라지는 현상이 있어서.

        // Temp data is released before deactivating, in the same order InitMaps uses for pooled
        // segments.
        Map m = map.GetComponent<Map>();
        if (m != null)
            m.ReleaseTemp();

        map.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes materials on origin and on active pooled segments only; copies made by the
    /// challenge and test paths are not in these arrays and keep their material.
    /// </summary>
    public void ApplyRoadMaterial()
    {
        if (origin && origin.GetComponent<Map>()) origin.GetComponent<Map>().UpdateMaterial(false);

        SplineComputer[][] mapArray = new SplineComputer[][] { endless_1_1, endless_1_2, endless_1_3, endless_1_4, endless_1_5, endless_2_1, endless_2_2, endless_2_3, endless_2_4, endless_2_5};
        for (int i = 0; i < mapArray.Length; i++)
        {
            for (int i2 = 0; i2 < mapArray[i].Length; i2++)
            {
                if (mapArray[i][i2].gameObject.activeSelf && mapArray[i][i2].GetComponent<Map>())
                    mapArray[i][i2].GetComponent<Map>().UpdateMaterial(false);
            }
        }
    }

    /// <summary>
    /// Applies the minimap of the segment after the head; list[1] must have a Map, or this throws.
    /// </summary>
    public void InitMinimap()
    {
        if(list.Count >= 2)
        {
            Map map = list[1].GetComponent<Map>();
            map.SetMiniMap();
        }
    }
    public void PushMinimap(GameObject minimap)
    {
        // SetParent with its default keeps the minimap's world position while moving it under the
        // shared container.
        minimap.transform.SetParent(minimaps.transform);
    }

    /// <summary>
    /// Maps Red, Yellow, Green and Purple to city_mat1, city_mat3, city_mat2 and city_mat4 of the
    /// current skin. Names are case-sensitive, and any other name leaves materials unchanged. Only
    /// segments currently in the chain are recoloured, and each must have a Map component; those
    /// without a city are skipped.
    /// </summary>
    public void ChangeCityColor(string colorName)
    {
        foreach(var map in list)
        {
            if (map.GetComponent<Map>().city == null) continue; 
            MeshRenderer mr = map.GetComponent<Map>().city.GetComponent<MeshRenderer>();
            switch (colorName)
            {
                case "Red":
                    mr.material = SkinManager.Instance.curSkinInfo.city_mat1;
                    break;
                case "Yellow":
                    mr.material = SkinManager.Instance.curSkinInfo.city_mat3;
                    break;
                case "Green":
                    mr.material = SkinManager.Instance.curSkinInfo.city_mat2;
                    break;
                case "Purple":
                    mr.material = SkinManager.Instance.curSkinInfo.city_mat4;
                    break;


            }
        }
    }

    /// <summary>
    /// Toggles only the segments in the chain, including origin while it is still at the head;
    /// pooled segments not yet placed are left as they are.
    /// </summary>
    public void ShowMapsList()
    {
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].gameObject.SetActive(true);
        }
    }

    public void HideMapsList()
    {
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].gameObject.SetActive(false);
        }
    }
}
