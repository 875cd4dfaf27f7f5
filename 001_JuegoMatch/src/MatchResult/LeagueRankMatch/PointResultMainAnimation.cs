/*
 * Runs the main point result sequence on layer 0: an Open state first, then one of three change
 * states chosen from a PvpLeagueProxy.RankingResult. Each play stores the step, the trigger
 * callback and the state name together, and Update polls that state until it reaches normalized
 * time 1. When Open ends the step just becomes Finish, so the caller must start the change
 * animation itself; when a change state ends, the stored callback runs once. Skipping reuses the
 * change path, starting at the end.
 */
namespace MatchResult.LeagueRankMatch
{
	using System;
	using UnityEngine;

	public class PointResultMainAnimation : MonoBehaviour
	{
		private const string OpenAnimationName = "Open";
		private const string ChangeUpAnimationName = "ChangeUp";
		private const string ChangeNoneAnimationName = "ChangeNone";
		private const string ChangeDownAnimationName = "ChangeDown";

		[SerializeField]
		private Animator m_Animator;

		private Action m_OnTriggerCallback;

		private Step m_Step;

		private string m_PlayingStateName;


		private enum Step
		{
			Init,
			OpenAnimation,
			ChangeAnimation,
			Finish
		}


		void Reset()
		{
			var self = this.transform;

			this.m_Animator = self.GetComponent<Animator>();
		}


		public void PlayAnimation( Action triggerCallback )
		{
			this.PlayAnimation(
				OpenAnimationName,
				Step.OpenAnimation,
				triggerCallback,
				0f );
		}

		/// <summary>
		/// Up plays ChangeUp, Stay plays ChangeNone and Down plays ChangeDown; any other value
		/// plays nothing and leaves the step and callback as they were.
		/// </summary>
		public void PlayChangeAnimation( PvpLeagueProxy.RankingResult result, Action triggerCallback, float normalizedTime = 0f )
		{
			switch( result ) {
			case PvpLeagueProxy.RankingResult.Up: {
				this.PlayAnimation(
					ChangeUpAnimationName,
					Step.ChangeAnimation,
					triggerCallback,
					normalizedTime );
			}
			break;
			case PvpLeagueProxy.RankingResult.Stay: {
				this.PlayAnimation(
					ChangeNoneAnimationName,
					Step.ChangeAnimation,
					triggerCallback,
					normalizedTime );
			}
			break;
			case PvpLeagueProxy.RankingResult.Down: {
				this.PlayAnimation(
					ChangeDownAnimationName,
					Step.ChangeAnimation,
					triggerCallback,
					normalizedTime  );
			}
			break;
			}
		}

		public void PlaySkipAnimation( PvpLeagueProxy.RankingResult result, Action triggerCallback = null )
		{
			this.PlayChangeAnimation( result, triggerCallback, 1f );
		}

		private void PlayAnimation( string stateName, Step step, Action triggerCallback, float normalizedTime = 0f )
		{
			this.m_Step = step;
			// One field holds the callback for every state, so starting the change animation
			// replaces the callback given for Open.
			this.m_OnTriggerCallback = triggerCallback;
			this.m_PlayingStateName = stateName;
			this.m_Animator.Play( stateName, 0, normalizedTime );
		}

		private bool IsFinishedAnimation( Animator animator, string stateName )
		{
			var stateInfo = animator.GetCurrentAnimatorStateInfo( 0 );

			return 1f <= stateInfo.normalizedTime && stateInfo.IsName( stateName );
		}

		void Update()
		{
			switch( this.m_Step ) {
			case Step.Init: {
			}
			break;
			case Step.OpenAnimation: {
				// Reaching the end of Open does not call the callback.
				if( this.IsFinishedAnimation( this.m_Animator, this.m_PlayingStateName ) ) {
					this.m_Step = Step.Finish;
				}
			}
			break;
			case Step.ChangeAnimation: {
				if( this.IsFinishedAnimation( this.m_Animator, this.m_PlayingStateName ) ) {
					this.m_Step = Step.Finish;

					this.OnTriggerEventCallback();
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

		void OnFinishEventCallback()
		{
		}
	}
}
