/*
 * Wraps one prefab around a shared spawn pool named by SCROLL_WIDGET_POOL_NAME: the constructor
 * creates that pool if it does not exist yet, Lend spawns a UI copy of the prefab under a parent's
 * transform, and Return despawns an object back into the same pool.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// シーン固有のオブジェクトプールラッパー
/// </summary>
public class GameObjectPool
{
	public const string SCROLL_WIDGET_POOL_NAME = "ScrollWidget"; // 外部に公開すること

	UnityEngine.GameObject prefab = null;

	public GameObjectPool( UnityEngine.GameObject prefab )
	{
		this.prefab = prefab;

		if( !PathologicalGames.PoolManager.Pools.ContainsKey( SCROLL_WIDGET_POOL_NAME ) )
		{
			PathologicalGames.PoolManager.Pools.Create( SCROLL_WIDGET_POOL_NAME );
		}
	}

	/// <summary>
	/// Runs when the garbage collector finalizes the wrapper; the pool name is shared by every
	/// wrapper, so this removes the pool for all of them.
	/// </summary>
	~GameObjectPool()
	{
		if( PathologicalGames.PoolManager.Pools.ContainsKey( SCROLL_WIDGET_POOL_NAME ) )
		{
			PathologicalGames.PoolManager.Pools.Remove( SCROLL_WIDGET_POOL_NAME );
		}
	}

	public UnityEngine.GameObject Lend( UnityEngine.GameObject parent )
	{
		return SpawnPoolUtility.SpawnUI( SCROLL_WIDGET_POOL_NAME, prefab, parent.transform ).gameObject;
	}

	public void Return( UnityEngine.GameObject gameObject )
	{
		SpawnPoolUtility.DespawnUI(  SCROLL_WIDGET_POOL_NAME, gameObject.transform );
	}
}
