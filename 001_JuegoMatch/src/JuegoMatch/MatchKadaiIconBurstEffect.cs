/*
 * Plays a burst animation once, invokes an optional completion callback when the animator state
 * reaches its end, then destroys itself. The public PlayAnimation runs at normal speed. PreRender
 * reuses the private overload with zero scale, maximum speed and no callback.
 */
using System;
using UnityEngine;

namespace JuegoMatch
{
	public class MatchKadaiIconBurstEffect : MonoBehaviour
	{
		private enum Step
		{
			Init,
			Animation,
		}

		private const string	AnimationStateName		= "MatchKadai_IconBurstEffect";

		[SerializeField] private Animator	m_Animator;
		/// <summary>
		/// Set by each PlayAnimation call; a later call replaces the earlier callback.
		/// </summary>
		private Action m_CompleteCallback;
		private Step m_Step = Step.Init;

		public static MatchKadaiIconBurstEffect Create( GameObject parent, GameObject prefab )
		{
			GameObject go = NGUITools.AddChild( parent,  prefab );
			MatchKadaiIconBurstEffect instance = go.GetComponent<MatchKadaiIconBurstEffect>();
			instance.Init();
			return instance;
		}

		private void Init()
		{
		}
		
		private void Reset()
		{
			Transform t1	= transform;
			m_Animator		= t1.GetComponent<Animator>();
		}
		
		public void PreRender()
		{
			transform.localScale = Vector3.zero;

			PlayAnimation( float.MaxValue, null );
		}
		
		public void PlayAnimation( Action completeCallback )
		{
			PlayAnimation( 1, completeCallback );
		}

		private void PlayAnimation( float speed, Action completeCallback )
		{
			m_CompleteCallback = completeCallback;
			m_Step = Step.Animation;
			m_Animator.speed = speed;
			// Restarts the state from normalized time 0 on layer 0.
			m_Animator.Play( AnimationStateName, 0, 0f );
		}
		
		private void Update()
		{
			switch( m_Step )
			{
				case Step.Init:
					break;
				
				case Step.Animation:
				{
					if( IsFinishedAnimation( m_Animator, AnimationStateName ) )
					{
						// The step is left unchanged; Destroy inside OnFinished takes effect at
						// the end of the frame, so Update does not run again.
						OnFinished();
					}	
					break;
				}
			}
		}

		private bool IsFinishedAnimation( Animator animator, string stateName )
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
			return ( 1.0f <= info.normalizedTime ) && info.IsName( stateName );
		}

		private void OnFinished()
		{
			if( m_CompleteCallback != null )
			{
				// Invoked before Destroy, so the caller can start follow-up effects, such as the
				// trail in PlayCompletionAnimation.
				m_CompleteCallback();
			}

			Destroy( gameObject );
		}
	}
}
