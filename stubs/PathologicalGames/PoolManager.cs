// Stand-in for PathologicalGames PoolManager: spawn pools found by name, each spawning the prefabs registered with it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly List<SpawnPool> pools = new List<SpawnPool>();

		// Looked up by the pool's current name, so a name set after the pool woke still counts.
		public SpawnPool this[string key]
		{
			get
			{
				SpawnPool pool = pools.Find(p => p.poolName == key);
				if (pool == null)
					throw new KeyNotFoundException("A Pool with the name '" + key + "' not found.");
				return pool;
			}
		}

		internal void Add(SpawnPool pool)
		{
			pools.Add(pool);
		}

		internal void Remove(SpawnPool pool)
		{
			pools.Remove(pool);
		}
	}

	// A pool registers itself when it wakes and is found by poolName; prefabs are added by name with AddPrefab.
	public sealed class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		void Awake()
		{
			PoolManager.Pools.Add(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public void AddPrefab(GameObject prefab)
		{
			prefabs[prefab.name] = prefab;
		}

		public Transform Spawn(string prefabName, Transform parent, Vector3 pos, Quaternion rot)
		{
			GameObject prefab;
			if (!prefabs.TryGetValue(prefabName, out prefab)) {
				Debug.Log("pool " + poolName + ": no prefab named " + prefabName);
				return null;
			}
			GameObject instance = Instantiate(prefab);
			instance.transform.SetParent(parent);
			instance.transform.position = pos;
			instance.transform.rotation = rot;
			instance.SetActive(true);
			return instance.transform;
		}
	}
}
