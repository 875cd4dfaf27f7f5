// Stand-in for PoolManager (PathologicalGames): PoolManager.Pools holds the SpawnPools by name. A
// SpawnPool instantiates a prefab on Spawn, or reactivates an instance of it that was despawned;
// Despawn deactivates the instance and keeps it under the pool for reuse. Instances get the
// "OnSpawned" / "OnDespawned" messages.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict : Dictionary<string, SpawnPool>
	{
		public SpawnPool Create(string poolName)
		{
			var pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
			pool.poolName = poolName;
			this[poolName] = pool;
			return pool;
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName;
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		readonly HashSet<Transform> spawned = new HashSet<Transform>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = name.EndsWith("Pool") ? name.Substring(0, name.Length - 4) : name;
			if (!PoolManager.Pools.ContainsKey(poolName)) PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool p;
			if (PoolManager.Pools.TryGetValue(poolName, out p) && p == this) PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(GameObject prefab) { return Spawn(prefab.transform, null); }

		public Transform Spawn(Transform prefab, Transform parent)
		{
			Transform inst = null;
			foreach (var kv in prefabOf)
			{
				if (kv.Value == prefab && !spawned.Contains(kv.Key) && kv.Key != null) { inst = kv.Key; break; }
			}
			if (inst == null)
			{
				inst = Instantiate(prefab.gameObject).transform;
				prefabOf[inst] = prefab;
			}
			inst.parent = parent ?? transform;
			inst.gameObject.SetActive(true);
			spawned.Add(inst);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			if (!spawned.Remove(instance)) return;
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.parent = transform;
			instance.gameObject.SetActive(false);
		}

		public bool IsSpawned(Transform instance) { return spawned.Contains(instance); }
	}
}
