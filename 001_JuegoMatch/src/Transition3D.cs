/*
 * Plays MSizeTransitionManager as the scene transition behind TransitionBase's status values. The
 * manager loads asynchronously under this object without a spawn pool; StartTransition plays its
 * In animation, whose end sets TransitionLoop, and FinishInitScene then plays Out, whose end sets
 * TransitionFinish and broadcasts OnTransitionOutFinish to the current scene UI.
 */
using UnityEngine;
using Torravan;

public class Transition3D : TransitionBase {

	private MSizeTransitionManager m_Transition = null;
	private bool m_IsPlayRequested = false;

	//----------------------------------------------------
	// Create
	//----------------------------------------------------
	public static Transition3D Create(GameObject go){

		Transition3D transtion = go.AddComponent<Transition3D>();
		transtion.Init();
		return transtion;
	}

	private void Init(){
	  // m_Transition stays null until the async load finishes; a StartTransition called before then
	  // is held and played here once the load is done.
	  MSizeTransitionManager.CreateAsync(transform, null, (MSizeTransitionManager transition) => {
			m_Transition = transition;
			if(m_IsPlayRequested){
				m_IsPlayRequested = false;
				m_Transition.Play (delegate() {
					status = Status.TransitionLoop;
				});
			}
		});
	}

	//----------------------------------------------------
	// TransitionBase
	//----------------------------------------------------
	public override void Finish(){		
		DebugUtils.Log (DebugUtils.GetMethod(), DebugUtils.Hockey.SEND_NEVER);
	}

	public override void Update(){
		base.Update();
		
		switch(status){
		case Status.TransitionIn: {
		} break;
		case Status.TransitionLoop:{
		} break;
		case Status.TransitionOut:{
		} break;
		case Status.TransitionFinish: {
		} break;
		}
	}
	
	//------------------------------------------------------
	// Transition.
	//------------------------------------------------------
	public override void StartTransition(bool isBackToPrevScene){
		// Status becomes TransitionIn even before loading ends; TransitionLoop is set only by
		// Play's callback when the In animation finishes.
		if(m_Transition == null){
			m_IsPlayRequested = true;
			status = Status.TransitionIn;
			return;
		}
		m_Transition.Play (delegate() {
			status = Status.TransitionLoop;
		});
		
		status = Status.TransitionIn;
	}
	
	public override void FinishInitScene(){

		// Before the In animation has finished this call returns without doing anything and does
		// not retry by itself.
		if(status != Status.TransitionLoop){
			return;
		}

		status = Status.TransitionOut;
		m_Transition.Stop (delegate() {
			status = Status.TransitionFinish;

			GameObject ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();
			if(ui!=null){
				// DontRequireReceiver lets UI objects without an OnTransitionOutFinish method
				// ignore the message.
				ui.BroadcastMessage("OnTransitionOutFinish", this, SendMessageOptions.DontRequireReceiver);
			}		
		});
		
	}
}
