/*
 * Persistent singleton that keeps one ObjectPool per named prefab. Init clears old pools, fills
 * prefabDict from the current skin and the inspector fields, then creates one child object with an
 * ObjectPool for each PoolInfo. Only after that does it give each pool its prefab and initialize
 * it. Callers take objects with GetObject(name) and return them with PushObject, optionally after
 * a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectManager : MonoSingleton<ObjectManager>
{
	/// <summary>
	/// Static and shared by every instance; its keys must match the PoolInfo names, since GetPrefab
	/// indexes it directly and a missing key throws KeyNotFoundException.
	/// </summary>
	private static Dictionary<string, GameObject> prefabDict = new Dictionary<string, GameObject>();

	/// <summary>
	/// Read by ObjectPool.Initialize to hide freshly made items after 0.1 s; Init sets it false
	/// once its pools are built, so later Init calls skip that delayed hide unless it is set true
	/// again.
	/// </summary>
	public static bool usePreShow = true;

	public GameObject dash;
	public GameObject fxSplash;
	public GameObject fxBallGlow;
	public GameObject fxGlowParticle;
	public GameObject fxPoint;
	public GameObject wordLR;
	public GameObject wordObject;
	public GameObject obstacleLR;
	public GameObject obstacle;
	public GameObject avoidArea;
	public GameObject gateLR;
	public GameObject areaGimmick;
	public GameObject city;
	public GameObject coin;



	/// <summary>
	/// Pairs a pool key with how many items that pool creates up front.
	/// </summary>
	public class PoolInfo
	{
		public string name { get; set; }
		public int count { get; set; }
	}

	/// <summary>
	/// Per-instance pools, keyed by the same names as prefabDict.
	/// </summary>
	private Dictionary<string, ObjectPool> poolList = new Dictionary<string, ObjectPool>();

	private void Awake()
	{
		// Keeps the manager and its child pools alive across scene loads.
		DontDestroyOnLoad(transform.gameObject);
		// Built once here, like the maps; SkinManager.SetSkin rebuilds them on a skin change.
		if (!GameInfo.Instance.dontLoadMap) Init();
	}

	private void InitPrefabs()
	{
		// The ball, jump box and combo prefabs come from SkinManager's current skin, so Init must
		// run after curSkinInfo is set; running Init again picks up a new skin.
		prefabDict["RedSphere"] = SkinManager.Instance.curSkinInfo.ball1;
		prefabDict["GreenSphere"] = SkinManager.Instance.curSkinInfo.ball2;
		prefabDict["YellowSphere"] = SkinManager.Instance.curSkinInfo.ball3;
		prefabDict["PurpleSphere"] = SkinManager.Instance.curSkinInfo.ball4;

		prefabDict["Jump_Box_Red"] = SkinManager.Instance.curSkinInfo.jumpbox1;
		prefabDict["Jump_Box_Green"] = SkinManager.Instance.curSkinInfo.jumpbox2;
		prefabDict["Jump_Box_Yellow"] = SkinManager.Instance.curSkinInfo.jumpbox3;
		prefabDict["Jump_Box_Purple"] = SkinManager.Instance.curSkinInfo.jumpbox4;

		prefabDict["RedCombo"] = SkinManager.Instance.curSkinInfo.combo1;
		prefabDict["GreenCombo"] = SkinManager.Instance.curSkinInfo.combo2;
		prefabDict["YellowCombo"] = SkinManager.Instance.curSkinInfo.combo3;
		prefabDict["PurpleCombo"] = SkinManager.Instance.curSkinInfo.combo4;
		prefabDict["ComboLR"] = SkinManager.Instance.curSkinInfo.comboLR;
		prefabDict["BallLR"] = SkinManager.Instance.curSkinInfo.ballLR;

		// The remaining entries come from this component's inspector fields.
		prefabDict["Dash"] = dash;
		prefabDict["FxSplash"] = fxSplash;
		prefabDict["FxBallGlow"] = fxBallGlow;
		prefabDict["FxGlowParticle"] = fxGlowParticle;
		prefabDict["FxPoint"] = fxPoint;

		prefabDict["WordLR"] = wordLR;
		prefabDict["WordObject"] = wordObject;

		prefabDict["ObstacleLR"] = obstacleLR;
		prefabDict["Obstacle"] = obstacle;
		prefabDict["AvoidArea"] = avoidArea;

		prefabDict["GateLR"] = gateLR;
		
		prefabDict["AreaGimmick"] = areaGimmick;

		// The pool key "CoinLR" maps to the coin field.
		prefabDict["CoinLR"] = coin;

		prefabDict["City"] = city;
	}

	public void Init()
	{
		// Clear runs first so that repeated Init calls do not hit duplicate-key exceptions from
		// poolList.Add, and so that old pools are destroyed.
		Clear();
		InitPrefabs();


		// These are only starting sizes: a pool creates one more item whenever it is empty, so the
		// 31st RedSphere taken before any are returned is instantiated on demand.
		List<PoolInfo> lstInfo = new List<PoolInfo>
		{
			new PoolInfo { name = "RedSphere", count = 30 },
			new PoolInfo { name = "GreenSphere", count = 30 },
			new PoolInfo { name = "YellowSphere", count = 30 },
			new PoolInfo { name = "PurpleSphere", count = 30 },
			new PoolInfo { name = "Jump_Box_Red", count = 30 },
			new PoolInfo { name = "Jump_Box_Green", count = 30 },
			new PoolInfo { name = "Jump_Box_Yellow", count = 30 },
			new PoolInfo { name = "Jump_Box_Purple", count = 30 },
			new PoolInfo { name = "GreenCombo", count = 10 },
			new PoolInfo { name = "RedCombo", count = 10 },
			new PoolInfo { name = "YellowCombo", count = 10 },
			new PoolInfo { name = "PurpleCombo", count = 10 },
			new PoolInfo { name = "ComboLR", count = 30 },
			new PoolInfo { name = "BallLR", count = 30 },
			new PoolInfo { name = "Dash", count = 10 },

			new PoolInfo { name = "FxSplash", count = 5 },
			new PoolInfo { name = "FxBallGlow", count = 5 },
			new PoolInfo { name = "FxGlowParticle", count = 5 },
			new PoolInfo { name = "FxPoint", count = 5 },

			new PoolInfo { name = "WordLR", count = 5 },
			new PoolInfo { name = "WordObject", count = 10 },

			new PoolInfo { name = "ObstacleLR", count = 5 },
			new PoolInfo { name = "Obstacle", count = 10 },
			new PoolInfo { name = "AvoidArea", count = 10 },

			new PoolInfo { name = "GateLR", count = 10 },

			new PoolInfo { name = "AreaGimmick", count = 10 },

			new PoolInfo { name = "CoinLR", count = 10 },

			new PoolInfo { name = "City", count = 3 }

		};


		foreach (var info in lstInfo)
		{
			// Each pool is a child object named after its key and parked at local x = -1000.
			var go = new GameObject();
			go.transform.SetParent(transform);
			go.transform.localPosition = new Vector3(-1000.0f, 0.0f, 0.0f);
			go.AddComponent<ObjectPool>();
			go.name = info.name;
			go.GetComponent<ObjectPool>().poolCount = info.count;
			poolList.Add(info.name, go.GetComponent<ObjectPool>());
		}


		// A second pass sets prefab and poolItemName before Initialize, because Initialize
		// instantiates prefab and names every copy with poolItemName.
		foreach (var item in poolList)
		{
			var pool = item.Value;
			pool.prefab = GetPrefab(item.Key);
			pool.poolItemName = item.Key;
			// Passing the pool's own transform parents the pre-made items under that pool.
			pool.Initialize(pool.transform);
		}

		usePreShow = false;
	}

	/// <summary>
	/// Destroying a pool object also removes the items still parented under it; Destroy takes
	/// effect at the end of the frame.
	/// </summary>
	public void Clear()
	{
		foreach (var item in poolList)
		{
			Destroy(item.Value.gameObject);
		}

		poolList.Clear();
		prefabDict.Clear();
	}

	GameObject GetPrefab(string name)
	{
		return prefabDict[name];
	}

	/// <summary>
	/// Returns null for an unknown name. The item is neither activated nor repositioned here; that
	/// is left to the caller.
	/// </summary>
	public GameObject GetObject(string name)
	{
		if (poolList.ContainsKey(name))
		{
			return poolList[name].PopFromPool();
		}
		return null;
	}

	/// <summary>
	/// For an unknown name the object is left as it is, neither pooled nor destroyed.
	/// </summary>
	public void PushObject(string name, GameObject obj)
	{
		if (poolList.ContainsKey(name))
		{
			poolList[name].PushToPool(obj);
		}
	}

	/// <summary>
	/// The delayed return runs as a coroutine on this manager, so it is lost if the manager's
	/// object is deactivated or destroyed before the delay ends.
	/// </summary>
	public void PushObject(string name, GameObject obj, float delayTime)
	{
		StartCoroutine(Push(name, obj, delayTime));
	}

	IEnumerator Push(string name, GameObject obj, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		PushObject(name, obj);
	}

	/// <summary>
	/// Affects only items sitting in the pools; objects handed out by GetObject are no longer in
	/// any pool list.
	/// </summary>
	public void HideAll()
	{
		foreach (var item in poolList)
		{
			item.Value.HideAll();
		}
	}

	public void HideAll(string name)
	{
		if (poolList.ContainsKey(name))
		{
			poolList[name].HideAll();
		}
	}
}
