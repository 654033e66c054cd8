/*
 * Drives one road cell in a list as locked, unlocked or selected. Init reads unlock state and
 * progress from the road's table and compares its roadId with the road list's roadId. OnSelect
 * then either opens the unlock popup or writes its id to the list and asks it to refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIRoadButton : MonoBehaviour
{
	public Image skin;
	public Image selected;
	public Image unlocked;
	public Image gaugeBg;
	public Image gauge;
	public int roadId;

	RoadInfo info;
	bool isUnlocked = false;
	bool isSelected = false;

	public void Init ()
	{
		// Ids of zero or below skip every lookup and leave the flags unchanged, so a fresh button
		// draws as locked.
		if (roadId > 0)
		{
			info = RoadManager.Instance.GetInfo (roadId);
			skin.sprite = info.icon;

			SkinTable config = RoadManager.Instance.GetTable (roadId);

			if (config != null)
			{
				gauge.fillAmount = config.GetAchieveRate ();
				isUnlocked = config.IsUnlocked ();
			}

			if (UI.Instance.road.roadId == roadId)
			{
				isSelected = true;
			}
			else
			{
				isSelected = false;
			}
		}

		// Lock is tested first, so a locked road never draws as selected.
		if (!isUnlocked)
		{
			AsLocked ();
		}
		else if(!isSelected)
		{
			AsUnlocked ();
		}
		else
		{
			AsSelected ();
		}	
	}

	public void OnSelect ()
	{
		SoundFx.Instance.PlayClick ();

		if (!isUnlocked)
		{
			SkinTable config = RoadManager.Instance.GetTable (roadId);

			if (config != null)
			{
				UI.Instance.skinPopup.Show (info.icon, config);
			}
		}
		else if (!isSelected)
		{
			UI.Instance.road.roadId = roadId;
			UI.Instance.road.UpdateList ();
		}
		else
		{
		}
	}

	void AsSelected ()
	{
		selected.gameObject.SetActive (true);
		unlocked.gameObject.SetActive (false);
		gaugeBg.gameObject.SetActive (false);
		UI.Instance.road.curBtn = this.gameObject;
	}
	void AsLocked ()
	{
		selected.gameObject.SetActive (false);
		unlocked.gameObject.SetActive (false);
		gaugeBg.gameObject.SetActive (true);
	}	
	void AsUnlocked ()
	{
		selected.gameObject.SetActive (false);
		unlocked.gameObject.SetActive (true);
		gaugeBg.gameObject.SetActive (false);
	}
	
}
