/*
 * Builds a transition manager from the TransitionMsize_ALL prefab, either at once or after an
 * asynchronous bundle load, and readies it for TransitionManagerBase playback. Both paths run Init
 * before handing the manager out, so its two child animators are set and the object stays hidden
 * until Play.
 */
using UnityEngine;
using System;
using PathologicalGames;
using Torravan;

public class MSizeTransitionManager : TransitionManagerBase
{
	public static MSizeTransitionManager Create (Transform parent, SpawnPool spawnPool)
	{
		Transform transform = LoadPrefab (parent, "Init/MatchBundles/Transitions/Prefabs/TransitionMsize_ALL.prefab", spawnPool);
		MSizeTransitionManager manager = transform.GetComponent<MSizeTransitionManager> ();
		manager.Init ();
		return manager;
	}

	public static void CreateAsync(Transform parent, SpawnPool spawnPool, Action<MSizeTransitionManager> callback){
		MountAndLoadPrefabAsync (parent, "Init/MatchBundles/Transitions/Prefabs/TransitionMsize_ALL.prefab", spawnPool,
		(Transform transform) => {
			MSizeTransitionManager manager = transform.GetComponent<MSizeTransitionManager> ();
			manager.Init ();
			if(callback != null){
				callback(manager);
			}
		});
	}

	public void Init ()
	{
		Transform _transform = transform;
		// FindChild returns null for a missing child, so both named children must exist in the
		// prefab or GetComponent throws here.
		m_Animators = new Animator[] {
			_transform.FindChild ("TransitionMsize_EAlogo").GetComponent<Animator> (),
			_transform.FindChild ("TransitionMsize_Obj").GetComponent<Animator> ()
		};
		gameObject.SetActive (false);
	}
}
