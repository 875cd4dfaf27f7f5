/*
 * Plays one of four opening clips on the animator's layer 0, picked by how many players scored hat
 * tricks, and calls a completion callback once that clip ends. Both public entry points store the
 * state name, step and callback and then call Animator.Play. The skip variant starts at normalized
 * time 1, so the end is detected on the next Update instead of after the clip has run. Update acts
 * only in the Animation step and polls until the stored state reports normalized time 1 or more.
 */
namespace MatchResult.LeagueRankMatch
{
	using System;
	using UnityEngine;

	/// <summary>
	/// ハットトリックポイント以外はアニメ演出なし だったので名称やらを数字からいくつかの文字列に変更
	/// （string繋がりでよく間違える）
	/// </summary>
	public class PointDetailAnimation : MonoBehaviour
	{
		private const string Open00Animation = "Open00";
		private const string Open01Animation = "Open01";
		private const string Open02Animation = "Open02";
		private const string Open03Animation = "Open03";

		[SerializeField]
		private Animator m_Animator;

		private string m_PlayingStateName;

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


		public void PlayAnimation( int hatTrickPlayersCount, Action callback )
		{
			this.PlayAnimation(
				this.ToAnimationName( hatTrickPlayersCount ),
				Step.Animation,
				callback,
				0f );
		}

		public void PlaySkipAnimation( int hatTrickPlayersCount, Action callback = null )
		{
			this.PlayAnimation(
				this.ToAnimationName( hatTrickPlayersCount ),
				Step.Animation,
				callback,
				1f );
		}

		/// <summary>
		/// Counts outside 0 to 3 fall back to Open00; for example a count of 5 or -1 plays the same
		/// clip as zero.
		/// </summary>
		private string ToAnimationName( int hatTrickPlayersCount )
		{
			switch( hatTrickPlayersCount ) {
			case 0: return Open00Animation;
			case 1: return Open01Animation;
			case 2: return Open02Animation;
			case 3: return Open03Animation;
			default: return Open00Animation;
			}
		}

		private void PlayAnimation( string stateName, Step step, Action callback, float normalizedTime = 0f )
		{
			this.m_PlayingStateName = stateName;
			this.m_Step = step;
			this.m_OnCompleteCallback = callback;
			this.m_Animator.Play( stateName, 0, normalizedTime );
		}

		private bool IsFinishedAnimation( Animator animator, string stateName )
		{
			var stateInfo = animator.GetCurrentAnimatorStateInfo( 0 );

			// Both checks are needed: normalizedTime alone could match whatever state is current,
			// and the name ties the result to the clip this component started.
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
				// The step changes before the callback runs, so the callback fires once, and a
				// callback that starts a new play keeps the Animation step it sets.
				if( this.IsFinishedAnimation( this.m_Animator, this.m_PlayingStateName ) ) {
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
	}
}
