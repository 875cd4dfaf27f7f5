/*
 * Shows the PvP league point summary: total and acquired point counters, the win-streak bonus, and
 * the division rank before and after the match. Init writes the starting values from the DTO and
 * records the normalized current rank in PvpLeagueProxy. PlayAnimation chains the steps through
 * callbacks: the open animation, counters rising by the subtotal, the bonus effect (with the
 * streak animation when there is a streak), counters moving to the final totals, the change
 * animation, and finally the completion callback. While the step is Animation, a tap in Update
 * skips ahead: every animation jumps to its end, the final values are written and completion is
 * reported.
 */
using System;
using UnityEngine;
using Torravan;
using FOX3api;

namespace MatchResult
{
    /// <summary>
    /// WidgetLeagueRankMatchPointResult
    /// </summary>
    public class WidgetLeagueRankMatchPointResult : MonoBehaviour
    {
        [SerializeField] private MainAnimation m_MainAnimation;
        [SerializeField] private BonusEffectAnimation m_BonusEffectAnimation;
        [SerializeField] private UILabel m_TotalPoint;
        [SerializeField] private UILabel m_AcquiredPoint;
        [SerializeField] private UILabel m_WinStreakBonus;
        [SerializeField] private UILabel m_BonusPowered;
        [SerializeField] private UILabel m_Consecutive;
        [SerializeField] private UILabel m_PreviousRank;
        [SerializeField] private UILabel m_CurrentRank;
        [SerializeField] private ConsecutiveWinAnimation m_ConsecutiveWinAnimation;

        /// <summary>
        /// Used for every counter run in the chain; Reset sets it to one second.
        /// </summary>
        [SerializeField, Header("数値アニメーションの秒数")]
        private float m_NumberAnimationDuration;

        private NumberChangingAnimation m_TotalPointNumberAnimation;
        private NumberChangingAnimation m_AcquiredPointNumberAnimation;

        private PvpPointDetails m_PointDetails;
        private Action m_OnCompleteCallback;
        private Step m_Step = Step.Init;
        /// <summary>
        /// Ensures a skip is triggered at most once per widget.
        /// </summary>
        private bool m_IsSkipping = false;

        /// <summary>
        /// 変数初期化
        /// </summary>
        private void Reset()
        {
            var t = transform;
            m_MainAnimation = t.FindChild("AnimationWrap").GetComponent<MainAnimation>();
            m_BonusEffectAnimation = t.FindChild("BonusEffect").GetComponent<BonusEffectAnimation>();
            m_TotalPoint = m_MainAnimation.transform.FindChild("TotalPoint/Label_PointNum").GetComponent<UILabel>();
            m_AcquiredPoint = m_MainAnimation.transform.FindChild("GetPoint/Label_PointNum").GetComponent<UILabel>();

            var bonusTransform = m_BonusEffectAnimation.transform.FindChild("BonusText");
            m_BonusPowered = bonusTransform.FindChild("Label_BonusPowered").GetComponent<UILabel>();
            m_Consecutive = bonusTransform.FindChild("Label_Consecutive").GetComponent<UILabel>();

            var getPointTransform = m_MainAnimation.transform.FindChild("GetPoint");
            var consecutiveWinTransform = getPointTransform.FindChild("ConsecutiveWin");
            m_ConsecutiveWinAnimation = consecutiveWinTransform.GetComponent<ConsecutiveWinAnimation>();
            m_WinStreakBonus = consecutiveWinTransform.FindChild("Label_Bonus").GetComponent<UILabel>();

            var rankTransform = m_MainAnimation.transform.FindChild("TotalPoint/Rank");
            m_PreviousRank = rankTransform.FindChild("Label_BeforeRanking").GetComponent<UILabel>();
            m_CurrentRank = rankTransform.FindChild("Label_NowRanking").GetComponent<UILabel>();

            // Default length of each counter animation.
            m_NumberAnimationDuration = 1.0f;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(PvpEndMatchOutDto dto)
        {
            m_PointDetails = dto.earnedPointDetails;

            // The total counter starts at last season's points, and the acquired counter starts at
            // 0.
            m_TotalPoint.text = PvpLeagueProxy.ToPointString(m_PointDetails.seasonPreviousPoints);
            m_TotalPointNumberAnimation = NumberChangingAnimation.Create(m_TotalPoint.gameObject);
            m_TotalPointNumberAnimation.UseThousands = false;
            // Counters are shown without thousands separators and with a "Pt" suffix.
            m_TotalPointNumberAnimation.Suffix = "Pt";

            m_AcquiredPoint.text = PvpLeagueProxy.ToPointString(0);
            m_AcquiredPointNumberAnimation = NumberChangingAnimation.Create(m_AcquiredPoint.gameObject);
            m_AcquiredPointNumberAnimation.UseThousands = false;
            m_AcquiredPointNumberAnimation.Suffix = "Pt";

            // The multiplier text is passed to the localized label only when winStreakCount is
            // above 0; otherwise an empty string is passed.
            var winStreakRate = m_PointDetails.winStreakCount > 0 ? "x " + PvpLeagueProxy.ToStreakOfWinsRateText(m_PointDetails.winStreakCoeff) : string.Empty;
            m_WinStreakBonus.text = SingletonMono<LocalizationProxy>.instance.GetKey("MatchResult.PvP.StreakBonus", winStreakRate);
            // This label is always formatted from the coefficient, whatever the streak count.
            m_BonusPowered.text = "x " + PvpLeagueProxy.ToStreakOfWinsRateText(m_PointDetails.winStreakCoeff);
            // The count text is built from winStreakCount + 1; for example, a count of 2 is passed
            // as 3.
            m_Consecutive.text = PvpLeagueProxy.ToStreakOfWinCountText(m_PointDetails.winStreakCount + 1);

            // Rank data is read for the league that PvpLeagueProxy reports as current.
            var leagueData = dto.userData.leaguesData[SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId];
            // Both ranks go through GetNormalizedRank with the division size before they are
            // displayed.
            var previousRank = PvpLeagueProxy.GetNormalizedRank(leagueData.previousDivisionRank, leagueData.divisionRankSize);
            var currentRank = PvpLeagueProxy.GetNormalizedRank(leagueData.divisionRank, leagueData.divisionRankSize);
            m_PreviousRank.text = previousRank.ToString();
            m_CurrentRank.text = currentRank.ToString();
            // Records the normalized current rank in PvpLeagueProxy.PrevMatchRank.
            SingletonMono<PvpLeagueProxy>.instance.PrevMatchRank = currentRank;
        }

        /// <summary>
        /// アニメーション再生
        /// </summary>
        public void PlayAnimation(Action completeCallback)
        {
            m_OnCompleteCallback = completeCallback;
            // Entering the Animation step lets Update start treating taps as skip requests.
            m_Step = Step.Animation;

            var dto = m_PointDetails;

            // The counters start only when MainAnimation invokes this callback. With
            // seasonPreviousPoints 100 and subTotalEarnedPoints 30, the total counter runs from
            // 100 to 130 while the acquired counter runs from 0 to 30.
            m_MainAnimation.PlayAnimation(() =>
            {
                // 数値アニメーション開始
                m_TotalPointNumberAnimation.RunAnimationWithDuration(
                    m_NumberAnimationDuration,
                    dto.seasonPreviousPoints, dto.seasonPreviousPoints + dto.subTotalEarnedPoints, null);
                m_AcquiredPointNumberAnimation.RunAnimationWithDuration(
                    m_NumberAnimationDuration,
                    0, dto.subTotalEarnedPoints,
                    () =>
                    {
                        // The bonus type is None with no streak and First otherwise, and the bonus
                        // effect plays in either case.
                        BonusEffectAnimation.BonusType bonusType = BonusEffectAnimation.BonusType.None;
                        if (m_PointDetails.winStreakCount != 0)
                        {
                            bonusType = BonusEffectAnimation.BonusType.First;

                            // 連勝ボーナスのアニメーション
                            m_ConsecutiveWinAnimation.PlayAnimation(null);
                        }
                        m_BonusEffectAnimation.PlayAnimation(bonusType, () =>
                        {
                            // The second leg continues from where the first leg ended: the total
                            // counter runs from previous + subtotal to seasonCurrentPoints, and
                            // the acquired counter from subtotal to totalEarnedPoints.
                            m_TotalPointNumberAnimation.RunAnimationWithDuration(
                                m_NumberAnimationDuration,
                                dto.seasonPreviousPoints + dto.subTotalEarnedPoints, dto.seasonCurrentPoints, null);
                            m_AcquiredPointNumberAnimation.RunAnimationWithDuration(
                                m_NumberAnimationDuration,
                                dto.subTotalEarnedPoints, dto.totalEarnedPoints,
                                () =>
                                {
                                    // リザルトアニメーション
                                    m_MainAnimation.PlayChangeAnimation(() =>
                                    {
                                        m_Step = Step.Finish;
                                        OnCompleteAnimation();
                                    });
                                });
                        });
                    });
            });
        }

		/// <summary>
		/// スキップアニメーション再生
		/// </summary>
		private void PlaySkipAnimation()
		{
			// Every animation is told to skip with no callback. The labels are then overwritten
			// with the final values, so the display is correct wherever the counters stopped.
			m_MainAnimation.PlaySkipAnimation(null);
			m_TotalPointNumberAnimation.SkipAnimation(null);
			m_AcquiredPointNumberAnimation.SkipAnimation(null);
			m_BonusEffectAnimation.PlaySkipAnimation(null);

			// The streak animation is skipped only when a streak exists, matching the condition
			// under which PlayAnimation starts it.
			if (m_PointDetails.winStreakCount != 0)
			{
				m_ConsecutiveWinAnimation.PlaySkipAnimation(null);
			}

			m_TotalPoint.text = PvpLeagueProxy.ToPointString(m_PointDetails.seasonCurrentPoints);
			m_AcquiredPoint.text = PvpLeagueProxy.ToPointString(m_PointDetails.totalEarnedPoints);
			
			// Completion is reported here, at once, instead of through the chained callbacks.
			m_Step = Step.Finish;
			OnCompleteAnimation();
		}
		
        /// <summary>
        /// アニメーション再生完了時
        /// </summary>
        private void OnCompleteAnimation()
        {
            if (m_OnCompleteCallback != null)
            {
                m_OnCompleteCallback();
            }
        }

        private void Update()
        {
            switch (m_Step)
            {
                case Step.Init:
                    break;

                case Step.Animation:
					// GetMouseButtonUp(0) is true in the frame the primary button or touch is
					// released, so a tap anywhere triggers the skip.
					if (m_IsSkipping == false && Input.GetMouseButtonUp(0))
					{
						m_IsSkipping = true;
						PlaySkipAnimation();
					}
                    break;
                   
                case Step.Finish:
                    break;
            }
        }

		
		#region enum
        /// <summary>
        /// Init until PlayAnimation runs, Animation while the chain is active, and Finish after
        /// completion or a skip.
        /// </summary>
        private enum Step
        {
            Init,       // 初期化
            Animation,  // アニメーション実行中
            Finish,     // 終了
        }
		#endregion
    }
}
