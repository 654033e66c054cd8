/*
 * Keeps a list of instantiated copies of prefab for reuse. Initialize pre-creates poolCount
 * copies. PopFromPool hands out the front item and creates one when the list is empty. PushToPool
 * reparents an item, deactivates it and appends it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ObjectPool : MonoBehaviour
{
	public GameObject prefab;
	public int poolCount;
	public string poolItemName = string.Empty;

	private List<GameObject> poolList = new List<GameObject>();

	public void Initialize(Transform parent = null)
	{
		// Requires prefab, poolCount and poolItemName to be set first, as ObjectManager.Init does.
		for (int i = 0; i < poolCount; ++i)
		{
			poolList.Add(CreateItem(parent));
		}

		//이것들은 첫프레임에 거의 동시에 발생하면서 오브젝트 숨기기에 실패함.
		//0.1초까지 딜레이를 주어서 발생을 분포 가능함.
		if (ObjectManager.usePreShow)
		{
			var seq = DOTween.Sequence();
			seq.AppendInterval(0.1f);
			seq.AppendCallback(() =>
			{
				for (int i = 0; i < poolList.Count; ++i)
				{
					poolList[i].SetActive(false);
				}
			});
		}
	}

	public void PushToPool(GameObject item, Transform parent = null)
	{
		if (parent != null)
		{
			item.transform.SetParent(parent);
		}
		else
		{
			item.transform.SetParent(transform);
		}

		item.SetActive(false);
		poolList.Add(item);
	}

	public GameObject PopFromPool(Transform parent = null)
	{
		if (poolList.Count == 0)
		{
			// An empty pool grows by one, so a pop always succeeds and the pool has no upper size
			// limit; parent is used only for such a new item.
			poolList.Add(CreateItem(parent));
		}

		// Taking from the front while returns go to the back makes reuse first-in, first-out.
		var item = poolList[0];
		poolList.RemoveAt(0);

		return item;
	}

	GameObject CreateItem(Transform parent = null)
	{
		// Every copy is renamed to the pool key and parked at local x = -1000.
		var obj = GameObject.Instantiate(prefab);
		obj.name = this.poolItemName;
		obj.transform.SetParent(parent);
		obj.transform.localPosition = new Vector3(-1000.0f, 0.0f, 0.0f);

		// Any SplinePositioner on the copy is removed, with Destroy taking effect at the end of
		// the frame.
		var spp = obj.GetComponent<Dreamteck.Splines.SplinePositioner>();
		if (spp != null)
		{
			GameObject.Destroy(spp);
		}

		return obj;
	}

	public void HideAll()
	{
		for (int i = 0; i < poolList.Count; ++i)
		{
			poolList[i].SetActive(false);
		}
	}
}
