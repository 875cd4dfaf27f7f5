/*
 * Plays the PointAddEffect state on layer 0 and passes two moments to the caller through
 * OnTriggerChangeColorEventCallback and OnTriggerStartNumberChangeEventCallback. Nothing in this
 * class calls those two methods, so they are reached by name, as from animation events. There is
 * no completion callback: Update only moves the step to Finish when the state reaches normalized
 * time 1. The skip path starts the state at its end and stores null for both callbacks, so neither
 * hook fires afterwards.
 */
namespace MatchResult.LeagueRankMatch
{
	using System;
	using UnityEngine;

	public class PointResultEarnedPointsAnimation : MonoBehaviour
	{
		private const string PointAddEffectAnimation = "PointAddEffect";

		[SerializeField]
		private Animator m_Animator;

		private Action m_OnChangeColorCallback;

		private Action m_OnStartNumberChangeCallback;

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


		public void PlayAnimation( Action onChangeColorCallback, Action onStartNumberChangeCallback )
		{
			this.PlayAnimation(
				PointAddEffectAnimation,
				Step.Animation,
				onChangeColorCallback,
				onStartNumberChangeCallback,
				0f );
		}

		public void PlaySkipAnimation( Action callback = null )
		{
			this.PlayAnimation(
				PointAddEffectAnimation,
				Step.Animation,
				null,
				null,
				1f );
		}

		/// <summary>
		/// Both callbacks are replaced on every play, so hooks from an earlier play never carry
		/// over.
		/// </summary>
		private void PlayAnimation( string stateName, Step step, Action onChangeColorCallback, Action onStartNumberChangeCallback, float normalizedTime = 0f )
		{
			this.m_OnChangeColorCallback = onChangeColorCallback;
			this.m_OnStartNumberChangeCallback = onStartNumberChangeCallback;
			this.m_Step = step;
			this.m_Animator.Play( stateName, 0, normalizedTime );
		}

		private bool IsFinishedAnimation( Animator animator, string stateName )
		{
			var stateInfo = animator.GetCurrentAnimatorStateInfo( 0 );

			return 1f <= stateInfo.normalizedTime && stateInfo.IsName( stateName );
		}

		private void OnFinishAnimation()
		{
		}

		void Update()
		{
			switch( this.m_Step ) {
			case Step.Init: {
			}
			break;
			case Step.Animation: {
				if( this.IsFinishedAnimation( this.m_Animator, PointAddEffectAnimation ) ) {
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
		/// Does nothing when no color callback is stored, as after a skip.
		/// </summary>
		void OnTriggerChangeColorEventCallback()
		{
			if( this.m_OnChangeColorCallback != null ) {
				this.m_OnChangeColorCallback.Invoke();
			}
		}

		void OnTriggerStartNumberChangeEventCallback()
		{
			if( this.m_OnStartNumberChangeCallback != null ) {
				this.m_OnStartNumberChangeCallback.Invoke();
			}
		}
	}
}
