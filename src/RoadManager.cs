using System.Collections.Generic;
using UnityEngine;

public class RoadManager : MonoSingleton<RoadManager>
{
    /// <summary>
    /// Keys run 1 to 5 and match list positions. Road 1 is free; the others are achievements
    /// (type = GameInfo.GetAchieveGameStat type, value = count).
    /// </summary>
    private static Dictionary<int, SkinTable> table = new Dictionary<int, SkinTable>
    {
        {1, new SkinTable(1, 0, 0)},
        {2, new SkinTable(2, 1, 50)},
        {3, new SkinTable(3, 2, 10)},
        {4, new SkinTable(4, 4, 3)},
        {5, new SkinTable(5, 1, 150)}
    };

    private const string NEW_UNLOCK_ROAD = "UNLOCKEDROAD_{0}";

    public RoadInfo[] list;
    public int roadId;
    public RoadInfo curRoadInfo;

    void Awake()
    {
        // Defaults to road 1 on first launch, like the skin and tail.
        roadId = PlayerPrefs.GetInt("ROADID", 1);
        Init();

        foreach (KeyValuePair<int, SkinTable> item in table)
        {
            item.Value.unlockname = NEW_UNLOCK_ROAD;
        }
    }

    void Init()
    {
        curRoadInfo = list[roadId - 1];
    }

    /// <summary>
    /// Saves and applies the chosen road to the segments on screen.
    /// </summary>
    public void SetRoad(int id)
    {
        if (GetInfo(id) == null)
        {
            return;
        }

        roadId = id;
        Init();
        PlayerPrefs.SetInt("ROADID", roadId);
        StageManager.Instance.ApplyRoadMaterial();
    }

    /// <summary>
    /// The CHANGE_ROAD_SKIN cohort moves on to the next road, after the last back to the first, as
    /// each map starts; the saved choice is left as it is.
    /// </summary>
    public void SetNextRoad()
    {
        roadId = roadId % list.Length + 1;
        Init();
    }

    /// <summary>
    /// Ids are 1-based; any out-of-range id gives null.
    /// </summary>
    public RoadInfo GetInfo(int roadId)
    {
        if (roadId > list.Length || roadId <= 0)
        {
            return null;
        }

        return list[roadId - 1];
    }

    public SkinTable GetTable(int roadId)
    {
        if (!table.ContainsKey(roadId))
        {
            return null;
        }

        return table[roadId];
    }

    public int GetMaxCount()
    {
        return table.Count;
    }
}
