using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoSingleton<SkinManager>
{
    private const int HIDDEN_TYPE = 9;

    /// <summary>
    /// Keys run 1 to 12 and match list positions. Skin 1 is free; the others are achievements
    /// (type = GameInfo.GetAchieveGameStat type, value = count), and type 9 rows are the daily
    /// hidden skins with value as their day.
    /// </summary>
    private static Dictionary<int, SkinTable> table = new Dictionary<int, SkinTable>
    {
        {1, new SkinTable(1, 0, 0)},
        {2, new SkinTable(2, 1, 30)},
        {3, new SkinTable(3, 2, 5)},
        {4, new SkinTable(4, 3, 3)},
        {5, new SkinTable(5, 1, 100)},
        {6, new SkinTable(6, 5, 3)},
        {7, new SkinTable(7, 7, 3)},
        {8, new SkinTable(8, 8, 3)},
        {9, new SkinTable(9, HIDDEN_TYPE, 1)},
        {10, new SkinTable(10, HIDDEN_TYPE, 2)},
        {11, new SkinTable(11, HIDDEN_TYPE, 3)},
        {12, new SkinTable(12, HIDDEN_TYPE, 4)}
    };

    /// <summary>
    /// For each player skin, the skins the race AIs may wear; the race leaves out the player's own.
    /// </summary>
    public static Dictionary<int, List<int>> aiSkinList = new Dictionary<int, List<int>>
    {
        {1, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {2, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {3, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {4, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {5, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {6, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {7, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {8, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {9, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {10, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {11, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}},
        {12, new List<int> {1, 2, 3, 4, 5, 6, 7, 8}}
    };

    private const string NEW_UNLOCK_SKIN = "UNLOCKEDSKIN_{0}";

    public SkinInfo[] list;
    public int skinId;
    public SkinInfo curSkinInfo;
    // Shown in place of a daily hidden skin's icon until it is unlocked.
    public Sprite sprHidden;

    void Awake()
    {
        // Defaults to skin 1 on first launch, like the tail.
        skinId = PlayerPrefs.GetInt("SKINID", 1);
        Init();

        foreach (KeyValuePair<int, SkinTable> item in table)
        {
            item.Value.unlockname = NEW_UNLOCK_SKIN;
        }
    }

    void Init()
    {
        curSkinInfo = list[skinId - 1];
    }

    /// <summary>
    /// Saves and applies the skin, then rebuilds the pools, whose prefabs come from curSkinInfo.
    /// </summary>
    public void SetSkin(int id)
    {
        if (GetSkinInfo(id) == null)
        {
            return;
        }

        skinId = id;
        Init();
        PlayerPrefs.SetInt("SKINID", skinId);
        GameInfo.LogEventUseSkin();
        ObjectManager.Instance.Init();
    }

    /// <summary>
    /// Ids are 1-based; any out-of-range id gives null.
    /// </summary>
    public SkinInfo GetSkinInfo(int id)
    {
        if (id > list.Length || id <= 0)
        {
            return null;
        }

        return list[id - 1];
    }

    public SkinTable GetTable(int id)
    {
        if (!table.ContainsKey(id))
        {
            return null;
        }

        return table[id];
    }

    public int GetMaxCount()
    {
        return table.Count;
    }

    public int GetUnlockedCount()
    {
        int count = 0;
        foreach (KeyValuePair<int, SkinTable> item in table)
        {
            if (item.Value.IsUnlocked())
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// The daily hidden skins' ids, in day order.
    /// </summary>
    public List<int> GetHiddenList()
    {
        List<int> hidden = new List<int>();
        foreach (KeyValuePair<int, SkinTable> item in table)
        {
            if (item.Value.type == HIDDEN_TYPE)
            {
                hidden.Add(item.Key);
            }
        }

        hidden.Sort((a, b) => table[a].value.CompareTo(table[b].value));
        return hidden;
    }

    #region skin New Notice

    /// <summary>
    /// Returns how many skins are newly unlocked; zero means there is nothing to notice.
    /// </summary>
    public int HasNewUnlockSkin()
    {
        int count = 0;

        foreach (KeyValuePair<int, SkinTable> item in table)
        {
            if (item.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// A confirmed daily skin also records its day as GAINED_DAILYSKIN, which the skin list's
    /// daily popup reads.
    /// </summary>
    public void ConfirmNewUnlockSkin()
    {
        foreach (KeyValuePair<int, SkinTable> item in table)
        {
            if (item.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                item.Value.ConfirmUnlock(NEW_UNLOCK_SKIN);

                if (item.Value.type == HIDDEN_TYPE && item.Value.value > PlayerPrefs.GetInt("GAINED_DAILYSKIN", 0))
                    PlayerPrefs.SetInt("GAINED_DAILYSKIN", item.Value.value);
            }
        }
    }

    /// <summary>
    /// Returns the first new skin in key order, or 0 when there is none.
    /// </summary>
    public int GetNewUnlockSkinId()
    {
        foreach (KeyValuePair<int, SkinTable> item in table)
        {
            if (item.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                return item.Value.key;
            }
        }

        return 0;
    }
    #endregion
}
