/*
 * Holds one classic mission's settings, with its description, score-type setup, success check and
 * PlayerPrefs clear flag.
 */
using UnityEngine;

public class ClassicTable : ChallengeInfo
{
	public int key;
	public int type;
	public int value;
	public int speed;
	public int time;

	public ClassicTable(int _key, int _type, int _value, int _speed, int _time)
    {
        key = _key;
        type = _type;
        value = _value;
        speed = _speed;
        time = _time;
    }

    /// <summary>
    /// Indexed by type, so entry 0 is unused; {0} takes value and {1} takes time.
    /// </summary>
    public static string[] missionDesc = {
        "",
        "Break {0} red balls",
        "Score {0} points",
        "Score {0} points \nin less than {1}s",
        "Change the ball's color\n {0} times"
	};

	public override string GetDesc()
    {
		// A type past the end of the array gives an empty description.
		if(missionDesc.Length > type)
			return string.Format(missionDesc[type], value, time);
		
        return string.Empty;
    }

    public override string GetTitle()
    {
        return string.Format("Classic {0}", key);
    }

    public override string GetTitle(int number) {
        return string.Format("Classic {0}", number);
    }

    public void OnStart()
	{
		// Types 1 and 4 set a score type; other types leave the player's current one.
		switch (type) {
			case 1:
				Player.Instance.scoreType = Player.ScoreType.REDBALL;
				break;
			case 4:
				Player.Instance.scoreType = Player.ScoreType.JUMP;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Every type succeeds once the game score reaches value.
	/// </summary>
	public bool CheckSuccess()
	{
		if(GameInfo.Instance.Score >= value)
        {
            return true;
        }

		return false;
	}

    public void AsClear()
	{
		PlayerPrefs.SetInt("CLASSIC_" + key, 1);
	}
	
	/// <summary>
	/// Stored under "CLASSIC_" plus the key, with 1 meaning cleared.
	/// </summary>
	public override bool IsCleared()
	{
		return PlayerPrefs.GetInt("CLASSIC_" + key, 0) == 1 ? true : false;
	}
}
