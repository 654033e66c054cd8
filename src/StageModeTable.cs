/*
 * Challenge entry for the two-track mode, storing its key, target, speed and time. It always
 * switches to goal-line scoring and succeeds once the score reaches value. Its clear flag persists
 * under TWOTRACK_ plus the key.
 */
using UnityEngine;

public class StageModeTable : ChallengeInfo
{
    public int key;
    public int type; // eTYPE
    public int value;
    public int speed;
    public int time;

    public StageModeTable(int _key, int _type, int _value, int _speed, int _time)
    {
        key = _key;
        type = _type;
        value = _value;
        speed = _speed;
        time = _time;
    }

    public static string[] missionDesc = new string[] {
        "",
        "Reach the goal line!"
    };

    public override string GetDesc()
    {
        // Returns the same goal-line text whatever type holds.
        return missionDesc[1];
    }

    public override string GetTitle()
    {
        return string.Format("2Track {0}", key);
    }

    public void OnStart()
    {
        Player.Instance.scoreType = Player.ScoreType.GOALLINE;
    }

    public bool CheckSuccess()
    {
        if(GameInfo.Instance.Score >= value) {
            return true;
        }
        return false;
    }

    public void AsClear()
    {
        PlayerPrefs.SetInt(string.Format("TWOTRACK_{0}", key), 1);
    }

    public override bool IsCleared()
    {
        return PlayerPrefs.GetInt(string.Format("TWOTRACK_{0}", key), 0) == 1? true:false;
    }
}
