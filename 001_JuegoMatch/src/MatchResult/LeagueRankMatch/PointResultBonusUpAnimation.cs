/*
 * Drives the BonusCountUpAnime state on layer 0. PlayAnimation stores a trigger callback, run when
 * OnTriggerEventCallback is invoked, and a completion callback for the end; PlaySkipAnimation
 * jumps to normalized time 1 with no trigger callback. Update polls in the Animation step and,
 * once the state reaches its end, sets Finish before calling the completion callback, so it runs a
 * single time.
 */
namespace MatchResult.LeagueRankMatch
{
	using System;
	using UnityEngine;

	public class PointResultBonusUpAnimation : MonoBehaviour
	{
		private const string BonusCountUpAnimation = "BonusCountUpAnime";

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
				BonusCountUpAnimation,
				Step.Animation,
				onCompleteCallback,
				0f );
		}

		/// <summary>
		/// The callback here is the completion callback; the trigger callback is cleared so one
		/// stored by an earlier play cannot fire.
		/// </summary>
		public void PlaySkipAnimation( Action callback = null )
		{
			this.m_OnTriggerCallback = null;

			this.PlayAnimation(
				BonusCountUpAnimation,
				Step.Animation,
				callback,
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
				if( this.IsFinishedAnimation( this.m_Animator, BonusCountUpAnimation ) ) {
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

		void OnTriggerEventCallback()
		{
			if( this.m_OnTriggerCallback != null ) {
				this.m_OnTriggerCallback.Invoke();
			}
		}
	}
}
