/*
 * Pooled boost widget: Spawn loads its prefab from the bundle and takes an instance from the UI
 * pool under a parent, and Despawn returns it to that same pool.
 */
using UnityEngine;
using Torravan;

public class WidgetPlayerBoost : WidgetItem, ISpawnable
{
	const string SPAWN_PATH = "MainUIPool";
	const string PREFAB_PATH = "Init/Prefabs/SceneUI/PlayerItem/" + "WidgetPlayerBoost.prefab";
	void ISpawnable.Despawn()
	{
		SpawnPoolUtility.DespawnUI(SPAWN_PATH, transform);
	}

	static GameObject LoadPrefab()
	{
		GameObject prefab = BundleResource.Load<GameObject>(PREFAB_PATH);
		return prefab;
	}

	public static WidgetPlayerBoost Spawn(Transform parent)
	{
		Transform t = SpawnPoolUtility.SpawnUI(SPAWN_PATH, LoadPrefab(), parent);
		WidgetPlayerBoost widgetPlayerEffect = t.GetComponent<WidgetPlayerBoost>();
		return widgetPlayerEffect;
	}
}
