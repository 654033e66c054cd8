/*
 * Ranks the human player and every AI racer by race progress, spawns goal effects and checks the
 * race goal, as part of the race manager.
 */
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public partial class RaceManager : MonoSingleton<RaceManager>
{
    GameObject goalFx;

    public int GetMaxStage()
    {
        return table.Count;
    }

    /// <summary>
    /// Creates the empty parent object for festival effects; ShowFestivalFx needs it to exist
    /// first.
    /// </summary>
    void MakeGoalFx()
    {
        goalFx = new GameObject();
        goalFx.name = "GoalFx";
    }

    /// <summary>
    /// Sorts racers by descending GetCurrentRaceProgress and hands out ranks from 1, so a racer at
    /// 2.4 outranks one at 1.9.
    /// </summary>
    public void SetNearRankImage()
    {
        List<Player> raceers = new List<Player>();
        raceers.Add(Player.Instance);

        AI[] ais = FindObjectsOfType<AI>();
        for(int i = 0; i < ais.Length; i++)
        {
            raceers.Add(ais[i]);
        }

        raceers.Sort_NonAlloc(delegate(Player entry1, Player entry2) {
            float value1 = entry1.GetCurrentRaceProgress();
            float value2 = entry2.GetCurrentRaceProgress();

            if (value1 < value2)
                return 1;

            if (value1 > value2)
                return -1;

            return 0;
        });

        int rank = 0;
        
        for(int i = 0; i < raceers.Count; i++)
        {
            raceers[i].SetRank(++rank);
        }
    }

    public void CheckRace()
    {
        SetNearRankImage();

		UI.Instance.ingame.UpdateRankNew();
    }

    /// <summary>
    /// Spawns from the pool under goalFx, turned 180 degrees about Y.
    /// </summary>
    public void ShowFestivalFx(Vector3 pos)
    {
        PoolManager.Pools["FESTIVAL_POOL"].Spawn("FESTIVAL_FX", goalFx.transform, pos, Quaternion.AngleAxis(180, Vector3.up));
    }

    /// <summary>
    /// Completes only when the player's rank meets the table's target.
    /// </summary>
    public void FinishedRace()
    {
        if(curInfo.CheckSuccess())
        {
            OnComplete();
        }
    }

    public void UpdateChallengeRank()
    {
        

    }

	/// <summary>
	/// True while fewer race stages were marked as shown than the table holds.
	/// </summary>
	public bool HasNewStage()
	{
		if(PlayerPrefs.GetInt("RACELIST_SHOWED", 0) < GetTableCount())
			return true;

		return false;
	}

	public void SetShowedStage()
	{
		PlayerPrefs.SetInt("RACELIST_SHOWED", GetTableCount());
	}
}
