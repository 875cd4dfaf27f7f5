/*
 * Shows the detailed point breakdown after a league match. Init copies each figure from
 * PvpEndMatchOutDto.earnedPointDetails into its row, tints rows by whether they earned anything,
 * clamps the hat-trick player count and then hides the widget. Init must run first, because
 * PlayAnimation uses that count. PlayAnimation shows the widget and has PointDetailAnimation play
 * the clip for that count, reporting to the stored callback when it ends. During the Animation
 * step, releasing mouse button 0 skips: the clip jumps to its end and the callback runs at once.
 */
namespace MatchResult.LeagueRankMatch
{

	using FOX3api;
	using System;
	using UnityEngine;

	/// <summary>
	/// 試合終了後の演出 肝の詳細
	/// </summary>
	public class WidgetLeagueRankMatchPointDetail : MonoBehaviour
	{
		/// <summary>
		/// Number of hat-trick player rows, and the highest count that gets its own clip in
		/// PointDetailAnimation.
		/// </summary>
		private const int HatTrickPlayersMaxCount = 3;

		[SerializeField]
		private PointDetailPoints m_OpponentTeamRatingPoint;

		[SerializeField]
		private PointDetailPoints m_ScorePoint;

		[SerializeField]
		private PointDetailPoints m_AbilityInvokeCountPoint;

		[SerializeField]
		private PointDetailPoints m_BallPossessionRatePoint;

		[SerializeField]
		private PointDetailPoints m_HatTrickCountPoint;

		[SerializeField]
		private PointDetailHatTrickPlayer[] m_HatTrickPlayers;

		[SerializeField]
		private PointDetailPoints m_GiantKillingBonusPoint;

		[SerializeField]
		private PointDetailPoints m_SubTotalPoint;

		[SerializeField]
		private PointDetailWinningStreakPoints m_WinningStreakPoint;

		[SerializeField]
		private PointDetailPoints m_TotalPoint;

		[SerializeField]
		private Color m_PointNoneColor;

		[SerializeField]
		private Color m_HatTrickExistsColor;

		[SerializeField]
		private Color m_GiantKillingExistsColor;

		[SerializeField]
		private Color m_WinningStreakExistsColor;

		[SerializeField]
		private PointDetailAnimation m_PointDetailAnimation;

		private Step m_Step;

		private int m_HatTrickPlayersCount;

		/// <summary>
		/// Set by the first tap during the animation; no method here clears it.
		/// </summary>
		private bool m_IsSkipping;

		private Action m_OnCompleteCallback;


		private enum Step
		{
			Init,
			Animation,
			Finish
		}


		/// <summary>
		/// Every child path below must exist, or FindChild returns null and the chained
		/// GetComponent call throws.
		/// </summary>
		void Reset()
		{
			var self = this.transform;

			var pointDetail = self.FindChild( "PointDetail" );

			{
				var pointsTransform = pointDetail.FindChild( "Category" );

				{ // 相手チームレート
					this.m_OpponentTeamRatingPoint = pointsTransform.FindChild( "Bar01" ).GetComponent<PointDetailPoints>();
				}

				{ // 獲得得点
					this.m_ScorePoint = pointsTransform.FindChild( "Bar02" ).GetComponent<PointDetailPoints>();
				}

				{ // アビリティー発動回数
					this.m_AbilityInvokeCountPoint = pointsTransform.FindChild( "Bar03" ).GetComponent<PointDetailPoints>();
				}

				{ // ボール支配率
					this.m_BallPossessionRatePoint = pointsTransform.FindChild( "Bar04" ).GetComponent<PointDetailPoints>();
				}

				{ // ハットトリック
					this.m_HatTrickCountPoint = pointsTransform.FindChild( "Bar05" ).GetComponent<PointDetailPoints>();

					this.m_HatTrickPlayers = new PointDetailHatTrickPlayer[HatTrickPlayersMaxCount];
					var players = this.m_HatTrickCountPoint.transform.FindChild( "Players" );

					// Children are named Player1, Player2 and Player3, hence i + 1.
					for( int i = 0, count = HatTrickPlayersMaxCount; i < count; ++i ) {
						this.m_HatTrickPlayers[i] = players.FindChild( "Player" + ( i + 1 ) ).GetComponent<PointDetailHatTrickPlayer>();
					}
				}

				{ // 番狂わせボーナス
					this.m_GiantKillingBonusPoint = pointsTransform.FindChild( "Bar06" ).GetComponent<PointDetailPoints>();
				}
			}

			{ // 合計
				this.m_SubTotalPoint = pointDetail.FindChild( "SubTotal" ).GetComponent<PointDetailPoints>();
			}

			{ // 連勝数
				this.m_WinningStreakPoint = pointDetail.FindChild( "ConsecutiveWinBonus" ).GetComponent<PointDetailWinningStreakPoints>();
			}

			{ // 獲得点
				this.m_TotalPoint = pointDetail.FindChild( "TotalAll" ).GetComponent<PointDetailPoints>();
			}

			{
				this.m_PointNoneColor = new Color32( 128, 128, 128, 255 );
				this.m_HatTrickExistsColor = new Color32( 255, 255, 255, 255 );
				this.m_GiantKillingExistsColor = new Color32( 255, 255, 0, 255 );
				this.m_WinningStreakExistsColor = new Color32( 52, 255, 70, 255 );
			}
			this.m_PointDetailAnimation = pointDetail.GetComponent<PointDetailAnimation>();
		}


		public void Init( PvpEndMatchOutDto dto )
		{
			var points = dto.earnedPointDetails;

			// The opponent rating row uses resultPoints as its coefficient, so its point is
			// opponentTeamRating times resultPoints.
			this.m_OpponentTeamRatingPoint.SetScoreAndPoint(
				points.opponentTeamRating,
				points.resultPoints );
			this.m_ScorePoint.SetScoreAndPoint(
				points.score,
				points.scoreCoeff );
			this.m_AbilityInvokeCountPoint.SetScoreAndPoint(
				points.abilityCount,
				points.abilityCoeff );
			this.m_BallPossessionRatePoint.SetScoreAndPoint(
				points.possessionRate,
				points.possessionCoeff );

			if( points.hatTricksPlayerRating != null ) {
				// The helper reports each player by index and returns the total used as the row's
				// score; indexes past the three rows are dropped.
				var hatTrickPlayerRating = PvpPointDetailsUtils.CalcHatTricsPlayerRating( points, ( index, inventoryId, rating ) =>
				{
					if( index < this.m_HatTrickPlayers.Length ) {
						this.m_HatTrickPlayers[index].SetPlayer( inventoryId, rating );
					}
				} );

				this.m_HatTrickCountPoint.SetScoreAndPoint(
					hatTrickPlayerRating,
					points.hatTrickCoeff );
				this.m_HatTrickCountPoint.SetColor( this.m_HatTrickExistsColor );
			}

			// 演出用にハットトリックを達成した人数 0～3人
			this.m_HatTrickPlayersCount = points.hatTricksPlayerRating == null ? 0 : points.hatTricksPlayerRating.Count;
			// For example, five scorers become three, so the Open03 clip plays instead of the
			// Open00 fallback that PointDetailAnimation uses for out-of-range counts.
			if( HatTrickPlayersMaxCount < this.m_HatTrickPlayersCount ) {
				this.m_HatTrickPlayersCount = HatTrickPlayersMaxCount;
			}


			// This runs after the color set above, so the clamped count decides the final tint.
			if( 0 < this.m_HatTrickPlayersCount ) {
				this.m_HatTrickCountPoint.SetColor( this.m_HatTrickExistsColor );
			} else {
				this.m_HatTrickCountPoint.SetColor( this.m_PointNoneColor );
			}

			this.m_GiantKillingBonusPoint.SetPoint( points.giantKillingBonus, points.giantKillingCoeff );
			// Only a positive product counts; a bonus of 0 times any coefficient gives the none
			// color.
			var isGiantKillingBonus = 0 < points.giantKillingBonus * points.giantKillingCoeff;
			if( isGiantKillingBonus ) {
				this.m_GiantKillingBonusPoint.SetColor( this.m_GiantKillingExistsColor );
			} else {
				this.m_GiantKillingBonusPoint.SetColor( this.m_PointNoneColor );
			}

			this.m_SubTotalPoint.SetPoint( points.subTotalEarnedPoints );

			if( 0 < points.winStreakCount ) {
				// The shown count is one more than winStreakCount; for example, 2 is shown as 3.
				this.m_WinningStreakPoint.SetRate( points.winStreakCount + 1, points.winStreakCoeff );
				this.m_WinningStreakPoint.SetColor( this.m_WinningStreakExistsColor );
			} else {
				this.m_WinningStreakPoint.SetNone();
				this.m_WinningStreakPoint.SetColor( this.m_PointNoneColor );
			}

			this.m_TotalPoint.SetPoint( points.totalEarnedPoints );

			// 肝の部分が見えるのは演出中と演出後
			this.gameObject.SetActive( false );
		}

		public void PlayAnimation( Action callback )
		{
			this.m_OnCompleteCallback = callback;
			this.gameObject.SetActive( true );

			// The step is set before the child starts, so Update watches for the skip tap; the
			// child calls back only from its own Update, never inside this call.
			this.m_Step = Step.Animation;
			this.m_PointDetailAnimation.PlayAnimation( this.m_HatTrickPlayersCount, () =>
			{
				this.m_Step = Step.Finish;
				this.OnFinished();
			} );
		}

		/// <summary>
		/// Passing no callback to the child replaces the closure stored by PlayAnimation, so
		/// OnFinished runs here once and not again when the clip's end is seen.
		/// </summary>
		private void PlaySkipAnimation()
		{
			this.gameObject.SetActive( true );
			this.m_PointDetailAnimation.PlaySkipAnimation( this.m_HatTrickPlayersCount );

			this.m_Step = Step.Finish;
			this.OnFinished();
		}

		private void OnFinished()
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
				if( ! this.m_IsSkipping ) {
					// Button 0 is the primary mouse button; the skip starts on its release, not
					// its press.
					if( Input.GetMouseButtonUp( 0 ) ) {
						this.m_IsSkipping = true;

						this.PlaySkipAnimation();
					}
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
