/*
 * Plays the Open state on the animator's layer 0 and reports two moments to the caller: a trigger
 * callback when OnTriggerEventCallback is invoked, and a completion callback when Update sees the
 * state reach normalized time 1. The skip path starts the state at its end and clears the trigger
 * callback, so only completion is reported, on the next Update.
 */
namespace MatchResult.LeagueRankMatch
{
	using System;
	using UnityEngine;

	public class PointResultBonusAnimation : MonoBehaviour
	{
		private const string OpenAnimation = "Open";

		[SerializeField]
		private Animator m_Animator;

		private Action m_OnTriggerCallback;

		private Action m_OnCompleteCallback;

		private Step m_Step;


		private enum Step
		{
			Init,
			Animation,
			Finish
		}


		void Reset()
		{
			var self = this.transform;

			this.m_Animator = self.GetComponent<Animator>();
		}


		public void PlayAnimation( Action onTriggerCallback, Action onCompleteCallback = null )
		{
			this.m_OnTriggerCallback = onTriggerCallback;

			this.PlayAnimation(
				OpenAnimation,
				Step.Animation,
				onCompleteCallback,
				0f );
		}

		public void PlaySkipAnimation( Action onCompleteCallback = null )
		{
			this.m_OnTriggerCallback = null;

			this.PlayAnimation(
				OpenAnimation,
				Step.Animation,
				onCompleteCallback,
				1f );
		}

		private void PlayAnimation( string stateName, Step step, Action callback, float normalizedTime = 0f )
		{
			this.m_Step = step;
			this.m_OnCompleteCallback = callback;

			this.m_Animator.Play( stateName, 0, normalizedTime );
		}

		private bool IsFinishedAnimation( Animator animator, string stateName )
		{
			var stateInfo = animator.GetCurrentAnimatorStateInfo( 0 );

			return 1f <= stateInfo.normalizedTime && stateInfo.IsName( stateName );
		}

		private void OnFinishAnimation()
		{
			if( this.m_OnCompleteCallback != null ) {
				this.m_OnCompleteCallback.Invoke();
			}
		}

		void Update()
		{
			switch( this.m_Step ) {
			case Step.Init: {
			}
			break;
			case Step.Animation: {
				// The constant name is checked directly because this component only ever plays one
				// state.
				if( this.IsFinishedAnimation( this.m_Animator, OpenAnimation ) ) {
					this.m_Step = Step.Finish;

					this.OnFinishAnimation();
				}
			}
			break;
			case Step.Finish: {
			}
			break;
			}
		}

		/// <summary>
		/// Nothing in this class calls it; Unity can invoke methods by name, as animation events
		/// do, so renaming it would break any such reference.
		/// </summary>
		void OnTriggerEventCallback()
		{
			if( this.m_OnTriggerCallback != null ) {
				this.m_OnTriggerCallback.Invoke();
			}
		}
	}
}
