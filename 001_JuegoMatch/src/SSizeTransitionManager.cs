/*
 * Spawns the flash transition prefab and readies it for TransitionManagerBase playback with the
 * single Animator on its root, hidden until Play activates it.
 */
using UnityEngine;
using PathologicalGames;

public class SSizeTransitionManager : TransitionManagerBase
{
	public static SSizeTransitionManager Create (Transform parent, SpawnPool spawnPool)
	{
		Transform transform = LoadPrefab (parent, "Init/AnimationData/Transition/FlashTransition.prefab", spawnPool);
		SSizeTransitionManager manager = transform.GetComponent<SSizeTransitionManager> ();
		manager.Init ();
		return manager;
	}

	public void Init ()
	{
		Transform _transform = transform;
		m_Animators = new Animator[] {
			_transform.GetComponent<Animator> (),
		};
		gameObject.SetActive (false);
	}
}
