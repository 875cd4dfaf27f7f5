/*
 * Drives a set of Animators through In, Loop and Out states as one transition, and loads
 * transition prefabs from bundles. Subclasses fill m_Animators in their Init before Play; Play
 * starts In on every animator and activates the object, Update waits until all of them end In,
 * switches them to Loop and calls the Play callback, and Stop plays Out, whose end calls the Stop
 * callback and hides the object. One callback slot is shared, so Stop during In replaces Play's
 * callback, which then never runs.
 */
using UnityEngine;
using Torravan;
using System;
using PathologicalGames;

public class TransitionManagerBase : MonoBehaviour{
	//----------------------------------------------------
	// Private class.
	//----------------------------------------------------
	
	private enum Step
	{
		Init,
		In,
		Loop,
		Out,
		Finish,
	}
	
	private const string StateNameIn = "In";
	private const string StateNameLoop = "Loop";
	private const string StateNameOut = "Out";
	
	//----------------------------------------------------
	// Private members.
	//----------------------------------------------------
	private float m_Speed = 1.0f;
	private Step m_Step = Step.Init;

	private Action m_Callback;

	protected Animator[] m_Animators;

	//----------------------------------------------------
	// Load
	//----------------------------------------------------
	protected static Transform LoadPrefab(Transform parent, string path, SpawnPool spawnPool){
		// With no spawn pool the prefab is instantiated directly; either way the instance is
		// parented and its local transform reset, so it sits at the parent's origin at unit scale.
		GameObject prefab = BundleResource.Load<GameObject>(path);
		Transform ret = null;
		if(spawnPool != null){
			ret = spawnPool.Spawn(prefab);
		} else {
			GameObject obj = GameObject.Instantiate (prefab) as GameObject;
			ret = obj.transform;
		}

		ret.parent = parent;
		ret.localPosition = Vector3.zero;
		ret.localRotation = Quaternion.identity;
		ret.localScale = Vector3.one;

		return ret;
	}

	protected static void MountAndLoadPrefabAsync(Transform parent, string path, SpawnPool spawnPool, Action<Transform> callback){
		// Same placement as LoadPrefab but inside the bundle callback, so the instance exists only
		// when callback receives it.
		BundleResource.MountAndLoadASync<GameObject> (path, (GameObject prefab) => {
			Transform ret = null;
			if(spawnPool != null){
				ret = spawnPool.Spawn(prefab);
			} else {
				GameObject obj = GameObject.Instantiate (prefab) as GameObject;
				ret = obj.transform;
			}
			
			ret.parent = parent;
			ret.localPosition = Vector3.zero;
			ret.localRotation = Quaternion.identity;
			ret.localScale = Vector3.one;
			if(callback != null){
				callback(ret);
			}
		});
	}

	//----------------------------------------------------
	// Base routines.
	//----------------------------------------------------
	public void Play(Action callback=null, float speed =1.0f){
		// Ignored while a transition is running; the callback is kept for Update to call when all
		// In animations end.
		if(m_Step == Step.Init || m_Step == Step.Finish){
			
			m_Callback = callback;
			m_Speed = speed;
			m_Step = Step.In;
			gameObject.SetActive(true);
			
			PlayAnimations(StateNameIn, speed);
		}
	}
	
	public void Stop(Action callback=null, float speed = 1.0f){
		// Accepted during In as well as Loop, so Stop during In goes straight to Out.
		if(m_Step == Step.In || m_Step == Step.Loop){
			
			m_Callback = callback;
			m_Speed = speed;
			m_Step = Step.Out;
			
			PlayAnimations(StateNameOut, speed);
		}				
	}

	private void PlayAnimations(string stateName, float speed){
		for (int i = 0, iend = m_Animators.Length; i < iend; i++) {
			Animator animator = m_Animators[i];
			animator.speed = speed;
			// Restarts the state on layer 0 from normalized time 0, so a repeated Play starts
			// over.
			animator.Play(stateName, 0, 0);
		}
	}

	private bool IsFinished(Animator animator, string stateName){
		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		// Both conditions are needed: right after Play the animator may still report the previous
		// state, which can already be past 1.0.
		return (1.0f <= info.normalizedTime) && info.IsName(stateName);
	}

	private bool IsFinishedAllAnimations(string stateName){
		for (int i = 0, iend = m_Animators.Length; i < iend; i++) {
			Animator animator = m_Animators[i];
			if(!IsFinished(animator, stateName)){
				return false;
			}
		}
		return true;
	}
	
	//----------------------------------------------------
	// Update.
	//----------------------------------------------------
	void Update(){
		switch (m_Step) {
		case Step.Init:
			{
			}break;
		case Step.In:
			{
				if(IsFinishedAllAnimations(StateNameIn)){
					m_Step = Step.Loop;
					PlayAnimations(StateNameLoop, m_Speed);
					if(m_Callback != null){
						m_Callback();
					}
				}
			}break;
		case Step.Loop:
			{
				
			}break;
		case Step.Out:
			{
				if(IsFinishedAllAnimations(StateNameOut)){
					// The Stop callback runs while Step is still Out, before Finish and
					// deactivation, so calling Play from inside it is ignored.
					if(m_Callback != null){
						m_Callback();
					}
					
					m_Step = Step.Finish;
					gameObject.SetActive(false);
				}
			}break;
		case Step.Finish:
			{
				
			}break;
		}
	}

}
