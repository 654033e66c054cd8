/*
 * Keeps the player's chosen tail and a static table of twelve skin entries keyed 1 to 12. Awake
 * restores the saved id, resolves it to a TailInfo in the inspector list and stamps each table
 * entry with the unlock key format. SetSkin later changes the id, refreshes the player's tail and
 * saves it. The remaining methods query the table for counts, entries and newly unlocked skins.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0219
public class TailInfo : MonoBehaviour
{
    public Sprite icon;
    public GameObject tail;
}

public class TailManager : MonoSingleton<TailManager>
{
    /// <summary>
    /// Static, so every instance shares it for the whole run, and changes such as the coin-mode
    /// multiply persist.
    /// </summary>
    private static Dictionary<int, SkinTable> table = new Dictionary<int, SkinTable>
    {
        {1, new SkinTable(1, 0, 0)},
        {2, new SkinTable(2, 0, 10)},
        {3, new SkinTable(3, 0, 10)},
        {4, new SkinTable(4, 0, 10)},
        {5, new SkinTable(5, 0, 10)},
        {6, new SkinTable(6, 0, 50)},
        {7, new SkinTable(7, 0, 50)},
        {8, new SkinTable(8, 0, 50)},
        {9, new SkinTable(9, 0, 50)},
        {10, new SkinTable(10, 0, 100)},
        {11, new SkinTable(11, 0, 100)},
        {12, new SkinTable(12, 0, 100)}
    };

    private const string NEW_UNLOCK_SKIN = "UNLOCKEDTAIL_{0}";

    public TailInfo[] list;
    /// <summary>
    /// One-based: id 1 maps to list[0].
    /// </summary>
    public int tailId;
    public TailInfo curInfo;

    /// <summary>
    /// Static guard so the coin-mode multiply on the shared table happens at most once per run.
    /// </summary>
    private static bool bInitedCoinMode = false;

    void Awake()
    {
        // Falls back to 1 when nothing has been saved yet.
        tailId = PlayerPrefs.GetInt("TAILID", 1);
        Init();

        foreach (KeyValuePair<int, SkinTable> item in table)
        {
            item.Value.unlockname = NEW_UNLOCK_SKIN;
        }
    }

    public void InitTablePriceForCoinMode()
    {
        // The flag is set only when the multiply actually runs, so a call made while
        // GameInfo.bUseCoin is false still lets a later call apply it.
        if (bInitedCoinMode)
            return;

        if (GameInfo.bUseCoin)
        {
            foreach (KeyValuePair<int, SkinTable> item in table)
            {
                // Each entry's value grows tenfold, e.g. 50 becomes 500.
                item.Value.value *= 10;
            }

            bInitedCoinMode = true;
        }
    }

    void Init()
    {
        curInfo = list[tailId - 1];
    }


    public void SetSkin(int id)
    {
        if (id > list.Length)
        {
            return;
        }

        tailId = id;
        // Init runs before Player.Instance.InitTail, so curInfo already holds the new entry when
        // that call runs; the id is saved last.
        Init();
        Player.Instance.InitTail();
        PlayerPrefs.SetInt("TAILID", tailId);
    }

    public TailInfo GetInfo(int id)
    {
        // Ids outside 1 to list.Length, e.g. 0 or list.Length + 1, give null.
        if (id > list.Length)
        {
            return null;
        }

        if (id <= 0)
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
    #region tail New Notice

    /// <summary>
    /// Returns a count, not a flag: the number of entries whose IsNewUnlocked check passes for the
    /// key format.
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

    public void ConfirmNewUnlockSkin()
    {
        foreach (KeyValuePair<int, SkinTable> item in table)
        {
            if (item.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
            {
                item.Value.ConfirmUnlock(NEW_UNLOCK_SKIN);
            }
        }
    }

    /// <summary>
    /// Gives the key of the first matching entry in dictionary enumeration order, or 0, which no
    /// entry uses, when none match.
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
