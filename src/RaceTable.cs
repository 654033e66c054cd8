/*
 * Holds one race mission's settings, including three tiers of AI collect rates and racer counts,
 * with its description, rank formatting, success check and PlayerPrefs clear flag.
 */
using UnityEngine;

public class RaceTable : ChallengeInfo
{
	public int key;
	public int type;
	public int value;
	public int speed;
	public int time;

    /// <summary>
    /// The fields numbered 1 to 3 form three tiers of AI settings; the constructor replaces these
    /// defaults.
    /// </summary>
    public float aiCollectBall1 = 1;
    public float aiCollectBall2 = 0.9f;
    public float aiCollectBall3 = 0.7f;

    public float aiCollectDash1 = 0.95f;
    public float aiCollectDash2 = 0.8f;
    public float aiCollectDash3 = 0.6f;

    public int aiCount1 = 3;
    public int aiCount2 = 3;
    public int aiCount3 = 4;

    public RaceTable(int _key, int _type, int _value, int _speed, int _time
        , float _aiCollectBall1, float _aiCollectBall2, float _aiCollectBall3
        , float _aiCollectDash1, float _aiCollectDash2, float _aiCollectDash3
        , int _aiCount1, int _aiCount2, int _aiCount3)
    {
        key = _key;
        type = _type;
        value = _value;
        speed = _speed;
        time = _time;
        aiCollectBall1 = _aiCollectBall1;
        aiCollectBall2 = _aiCollectBall2;
        aiCollectBall3 = _aiCollectBall3;

        aiCollectDash1 = _aiCollectDash1;
        aiCollectDash2 = _aiCollectDash2;
        aiCollectDash3 = _aiCollectDash3;

        aiCount1 = _aiCount1;
        aiCount2 = _aiCount2;
        aiCount3 = _aiCount3;
    }

    public static string[] missionDesc = {
        "Finish a race in the top {0}"
	};

	public override string GetDesc()
    {
        return string.Format(missionDesc[0], value);
    }

    public override string GetTitle()
    {
        return string.Format("Race {0}", key);
    }

	public string MakeRankString(int rank)
	{
		return string.Format("{0}{1}", rank, GetThString(rank));
	}

	/// <summary>
	/// Uses the last digit, except for 11 to 13, which take "th": 21 gives "st", 12 gives "th" and
	/// 23 gives "rd".
	/// </summary>
	public string GetThString(int rank)
	{
		int suffixKey = rank % 10;

		if(rank == 11 || rank == 12 || rank == 13)
		{
			suffixKey = rank;
		}

		switch (suffixKey)
		{
			case 1:
				return "st";
			case 2:
				return "nd";
			case 3:
				return "rd";
			default:
				return "th";
		}
	}

	public string GetTargetRankString()
	{
		return MakeRankString(value);
	}

	/// <summary>
	/// Only type 3 changes the score type, setting it to RANK.
	/// </summary>
	public void OnStart()
	{
		switch (type)
		{
			case 3:
				Player.Instance.scoreType = Player.ScoreType.RANK;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// value is the worst rank that still passes: with value 3, ranks 1 to 3 succeed.
	/// </summary>
	public bool CheckSuccess()
	{
		if(Player.Instance.Rank <= value)
        {
            return true;
        }

		return false;
	}

    public void AsClear()
	{
		PlayerPrefs.SetInt("RACE_" + key, 1);
	}
	
	/// <summary>
	/// Stored under "RACE_" plus the key, with 1 meaning cleared.
	/// </summary>
	public override bool IsCleared()
	{
		return PlayerPrefs.GetInt("RACE_" + key, 0) == 1 ? true : false;
	}
}
