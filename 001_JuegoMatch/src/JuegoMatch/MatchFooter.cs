/*
 * Builds and drives the match screen footer. Create loads the footer prefab and adds this
 * component at runtime. Init then finds the team name labels and the Score, RemainingTime and
 * SubstitutionMembers children under Frame, and creates MatchScore, MatchRemainingTimer and
 * MatchSubstitutionMembers on them. The footer starts inactive, with a 0-0 score and a stopped
 * first-half clock. Callers then set teams, score, time and bench through the public methods,
 * which forward to those child components, and SetVisible either toggles the object or plays the
 * root TweenAlpha.
 */
using FOX3api;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	/// <summary>
	/// 試合画面のフッター部分を制御する
	/// </summary>
	public class MatchFooter : GameBehaviour
	{
		private TweenAlpha			m_TweenAlpha;
		private UILabel				m_UserTeamName;
		private UILabel				m_OpponentTeamName;
		private MatchScore			m_Score;
		private MatchRemainingTimer	m_RemainingTimer;
		private MatchSubstitutionMembers m_SubstitutionMembers;

		public static MatchFooter Create( GameObject parent )
		{
			GameObject prefab = BundleResource.Load<GameObject>( "Init/Prefabs/SceneUI/SceneJuegoMatch/MatchFooter.prefab" );
			GameObject go = NGUITools.AddChild( parent, prefab );
			// The component is added rather than fetched because it is not on the prefab, so Init
			// resolves every reference by child name instead of through serialized fields.
			MatchFooter instance = go.AddComponent<MatchFooter>();
			instance.Init();
			return instance;
		}

		private void Init()
		{
			Transform t1	= GetTransform();
			Transform t2 = t1.FindChild( "Frame" );
			
			Transform home = t2.FindChild( "Home" );
			m_UserTeamName = home.FindChild( "TeamName" ).GetComponent<UILabel>();
			Transform away = t2.FindChild( "Away" );
			m_OpponentTeamName = away.FindChild( "TeamName" ).GetComponent<UILabel>();
			Transform score = t2.FindChild( "Score" );
			m_Score = MatchScore.Create( score.gameObject );
			Transform remainingTime = t2.FindChild( "RemainingTime" );
			m_RemainingTimer = MatchRemainingTimer.Create( remainingTime.gameObject );
			Transform substitutionMembers = t2.FindChild( "SubstitutionMembers" );
			m_SubstitutionMembers = MatchSubstitutionMembers.Create( substitutionMembers.gameObject );
			
			m_TweenAlpha	= t1.GetComponent<TweenAlpha>();

			// The footer stays hidden until SetVisible(true, false) activates it.
			gameObject.SetActive( false );

			Clear();
		}
		
		private void Clear()
		{
			m_Score.SetScore( 0, 0 );
			// A fresh MatchTime with willUpdate false shows the first-half clock at its default
			// time without running it.
			m_RemainingTimer.SetTime( MatchDef.MatchPeriod.FirstHalf, new MatchTime(), false );
		}

		/// <summary>
		/// チーム名のセット
		/// </summary>
		/// <param name="userName">ユーザのチーム名</param>
		/// <param name="opponentName">対戦相手のチーム名</param>
		public void SetTeam( string userName, string opponentName )
		{
			m_UserTeamName.text			= userName;
			m_OpponentTeamName.text		= opponentName;
		}

		/// <summary>
		/// スコアのセット
		/// </summary>
		/// <param name="home">ホームのスコア</param>
		/// <param name="away">アウェイのスコア</param>
		public void SetScore( int home, int away )
		{
			m_Score.SetScore( home, away );
		}
		
		/// <summary>
		/// 現在の試合開始からの時間を取得
		/// </summary>
		/// <returns>試合開始からの時間</returns>
		public MatchTime GetTime()
		{
			// Returns the timer's current elapsed time, which advances every frame while the timer
			// is running.
			return m_RemainingTimer.GetTime();
		}

		/// <summary>
		/// 現在の試合残り時間のセット
		/// </summary>
		/// <param name="period">試合フェーズ</param>
		/// <param name="time">試合開始からの時間(この時間から残り時間が計算される)</param>
		public void SetTime( MatchDef.MatchPeriod period, MatchTime time, bool willUpdate )
		{
			// With willUpdate true the clock starts advancing from time; with false it stays
			// frozen showing time.
			m_RemainingTimer.SetTime( period, time, willUpdate );
		}

		/// <summary>
		/// 現在の試合残り時間のセット(残り時間の更新を再開)
		/// </summary>
		public void ContinueTime()
		{
			m_RemainingTimer.ContinueTime();
		}

		/// <summary>
		/// 現在の試合残り時間のセット(残り時間の更新を停止)
		/// </summary>
		/// <remarks>ベンチや行動結果の演出などに使用する</remarks>
		public void StopTime()
		{
			m_RemainingTimer.StopTime();
		}

		/// <summary>
		/// フッター表示/非表示の設定
		/// </summary>
		public void SetVisible( bool visible, bool animated )
		{
			// The animated branch only plays the tween and leaves the active state as it is, so an
			// animated show is only seen if the object is already active.
			if( animated )
			{
				if( visible )
				{
					// The tween's forward direction is used for hiding, so showing plays it in
					// reverse back toward its start value.
					m_TweenAlpha.PlayReverse();
				}
				else
				{
					m_TweenAlpha.PlayForward();
				}
			}
			else
			{
				gameObject.SetActive( visible );
			}
		}

		/// <summary>
		/// 交代要員のセット
		/// </summary>
		/// <param name="inventoryIds">所持品ID</param>
		public void SetSubstitutionMembers( List<int> inventoryIds )
		{
			// Replaces the whole bench row; MatchSubstitutionMembers.SetMembers clears the old
			// items first.
			m_SubstitutionMembers.SetMembers( inventoryIds );
		}
	}
}
