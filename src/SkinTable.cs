using UnityEngine;

/// <summary>
/// Unlock row shared by skins, tails and roads. Type 0 is bought with value as the price; a type
/// above 0 is reached when GameInfo.GetAchieveGameStat(type) gets to value.
/// </summary>
public class SkinTable
{
    public int key;
    public int type;
    public int value;
    // Key format of the PlayerPrefs flag, e.g. "UNLOCKEDTAIL_{0}", set by the owning manager.
    public string unlockname;

    public SkinTable(int _key, int _type, int _value)
    {
        key = _key;
        type = _type;
        value = _value;
    }

    /// <summary>
    /// Indexed by type, the same types GameInfo.GetAchieveGameStat counts; type 9 is the daily
    /// hidden skin, unlocked on its play day.
    /// </summary>
    public static string[] unlockDesc = {
        "",
        "Score {0} points",
        "Play {0} games",
        "Clear {0} classic challenges",
        "Play on {0} different days",
        "Revive {0} times",
        "Unlock {0} skins",
        "Clear {0} speed challenges",
        "Clear {0} races",
        "Come back on day {0}"
    };

    bool IsConfirmed(string keyFormat)
    {
        return PlayerPrefs.GetInt(string.Format(keyFormat, key), 0) == 1;
    }

    /// <summary>
    /// A bought row needs its flag, except a free one (value 0), which is the default; an
    /// achievement counts once reached and stays unlocked after its notice was confirmed.
    /// </summary>
    public bool IsUnlocked()
    {
        if (type == 0)
            return value <= 0 || IsConfirmed(unlockname);

        return IsConfirmed(unlockname) || GetAchieveCount() >= value;
    }

    /// <summary>
    /// Only achievements are announced: a bought row is confirmed when paid for.
    /// </summary>
    public bool IsNewUnlocked(string keyFormat)
    {
        if (type == 0)
            return false;

        return !IsConfirmed(keyFormat) && IsUnlocked();
    }

    /// <summary>
    /// Without a format the row's own unlockname is used, which is how a purchase is stored.
    /// </summary>
    public void ConfirmUnlock(string keyFormat = null)
    {
        if (keyFormat == null)
            keyFormat = unlockname;

        PlayerPrefs.SetInt(string.Format(keyFormat, key), 1);
    }

    /// <summary>
    /// 0 to 1; a bought row is 0 or 1.
    /// </summary>
    public float GetAchieveRate()
    {
        if (type == 0 || value <= 0)
            return IsUnlocked() ? 1.0f : 0.0f;

        return Mathf.Clamp01((float)GetAchieveCount() / value);
    }

    /// <summary>
    /// A bought row counts value once owned, so count over value reads as done.
    /// </summary>
    public int GetAchieveCount()
    {
        if (type == 0)
            return IsUnlocked() ? value : 0;

        return GameInfo.Instance.GetAchieveGameStat(type);
    }

    public string GetDesc()
    {
        if (unlockDesc.Length > type)
            return string.Format(unlockDesc[type], value);

        return string.Empty;
    }
}
