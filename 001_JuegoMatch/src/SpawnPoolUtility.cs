using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Named spawn pools ("MainPool" for 3D, "MainUIPool" for UI): instances are reused instead of
/// being instantiated and destroyed each time.
/// </summary>
public static class SpawnPoolUtility
{
    /// <summary>
    /// Creates the pool from its pool prefab unless a pool of that name exists.
    /// </summary>
    public static void TryCreatePool(string poolName, GameObject poolPrefab)
    {
        if (PoolManager.Pools.ContainsKey(poolName))
        {
            return;
        }
        GameObject owner = poolPrefab != null ? Object.Instantiate(poolPrefab) : new GameObject();
        owner.name = poolName + "Pool";
        SpawnPool pool = Torravan.GameObjectHelper.TryAddComponent<SpawnPool>(owner);
        pool.poolName = poolName;
        PoolManager.Pools[poolName] = pool;
    }

    public static void TryDestroyPool(string poolName)
    {
        SpawnPool pool;
        if (PoolManager.Pools.TryGetValue(poolName, out pool))
        {
            PoolManager.Pools.Remove(poolName);
            Object.Destroy(pool.gameObject);
        }
    }

    public static void DestroyAllImmediate()
    {
        var pools = new List<SpawnPool>(PoolManager.Pools.Values);
        PoolManager.Pools.Clear();
        foreach (SpawnPool pool in pools)
        {
            Object.DestroyImmediate(pool.gameObject);
        }
    }

    public static Transform Spawn(string poolName, GameObject prefab, Transform parent)
    {
        return PoolManager.Pools[poolName].Spawn(prefab.transform, parent);
    }

    /// <summary>
    /// Spawns a UI item under parent with the prefab's local placement and the parent's layer.
    /// </summary>
    public static Transform SpawnUI(string poolName, GameObject prefab, Transform parent)
    {
        Transform t = Spawn(poolName, prefab, parent);
        t.localPosition = prefab.transform.localPosition;
        t.localRotation = prefab.transform.localRotation;
        t.localScale = prefab.transform.localScale;
        Torravan.GameObjectHelper.ChangeLayer(t.gameObject, parent.gameObject.layer);
        return t;
    }

    public static void DespawnUI(string poolName, Transform instance)
    {
        PoolManager.Pools[poolName].Despawn(instance);
    }

    public static void DespawnUIItems(string poolName, List<Transform> instances)
    {
        foreach (Transform instance in instances)
        {
            DespawnUI(poolName, instance);
        }
        instances.Clear();
    }

    /// <summary>
    /// Despawns only what is still spawned from that pool; null and already despawned are skipped.
    /// </summary>
    public static void SafeDespawn(string poolName, Transform instance)
    {
        SpawnPool pool;
        if (instance != null && PoolManager.Pools.TryGetValue(poolName, out pool) && pool.IsSpawned(instance))
        {
            pool.Despawn(instance);
        }
    }

    public static void Despawn<T>(T spawnable) where T : ISpawnable
    {
        spawnable.Despawn();
    }

    public static void SafeDespawn<T>(T spawnable) where T : ISpawnable
    {
        if (spawnable as Object != null)
        {
            spawnable.Despawn();
        }
    }

    public static void SafeDespawnSpawnable<T>(ref T spawnable) where T : class, ISpawnable
    {
        SafeDespawn(spawnable);
        spawnable = null;
    }

    public static void DespawnItems<T>(ICollection<T> spawnables) where T : ISpawnable
    {
        foreach (T spawnable in spawnables)
        {
            SafeDespawn(spawnable);
        }
        spawnables.Clear();
    }
}
