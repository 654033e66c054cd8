using UnityEngine;
using UnityEngine.UI;

// Road list, like the skin and tail lists.
public class UIRoad : ralnezo.UIList
{
	// The pending choice; it is applied only when the list closes.
	public int roadId = 0;
	int prevId = 0;

	public GameObject curBtn;

	public void Show ()
	{
		this.gameObject.SetActive (true);
		MakeList (RoadManager.Instance.GetMaxCount ());

		roadId = prevId = RoadManager.Instance.roadId;
		UpdateList ();
	}

	public override void OnInstantiateNode (int index, GameObject node)
	{
		UIRoadButton btn = node.GetComponent<UIRoadButton> ();
		btn.roadId = index;
	}

	public void OnExit ()
	{
		SoundFx.Instance.PlayClick();

		// A changed road is applied on close.
		if (prevId != roadId)
		{
			RoadManager.Instance.SetRoad (roadId);
		}

		this.gameObject.SetActive (false);
	}

	// Redraws every button against roadId.
	public void UpdateList()
	{
		for (int i = 0; i < content.transform.childCount; i++) 
		{
			Transform node = content.transform.GetChild (i);
			if (node == null)
				continue;

			UIRoadButton btn = node.GetComponent<UIRoadButton> ();
			btn.Init ();
		}
	}
}
