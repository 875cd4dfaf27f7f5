/*
 * Shows a PvP match's point result. It starts from the season's previous total and earned base
 * points, then raises the earned figure step by step as each bonus is revealed. After that it
 * counts the season total up to its new value and plays the rank change. Init fills every label
 * from the server's point details and works out the bonus parts and the rank result. PlayAnimation
 * chains these stages through nested callbacks: the main animation, hat-trick, giant-killing,
 * winning streak, point addition and rank change, in that order. Any bonus with no value is passed
 * over at once. A tap during the Animation step jumps straight to the final figures and fires the
 * completion callback.
 */
using UnityEngine;
using System.Linq;
using FOX3api;

namespace MatchResult
{
	namespace LeagueRankMatch
	{
		public class WidgetLeagueRankMatchPointResult : MonoBehaviour
		{
			/// <summary>
			/// 再生する要素
			/// </summary>	
			[SerializeField]
			private PointResultMainAnimation m_MainAnimation = null;
			[SerializeField]
			private UILabel m_TotalPoint = null;
			/// <summary>
			/// 獲得ポイント（アニメーション中とそれ以外の位置が違うため獲得ポイント自体を2つ描画します）
			/// </summary>	
			[SerializeField]
			private UILabel[] m_EarnedPoints = null;
			[SerializeField]
			private PointResultBonusUpAnimation m_EarnedPointBonusUpAnimation = null;
			[SerializeField]
			private PointResultEarnedPointsAnimation m_EarnedPointEffectAnimation = null;
			[SerializeField]
			private UILabel m_BonusPowered = null;
			[SerializeField]
			private UILabel m_Consecutive = null;

			[SerializeField]
			private UILabel m_PreviousRank = null;
			[SerializeField]
			private UILabel m_CurrentRank = null;

			[SerializeField]
			private PointResultBonusAnimation m_HatTrickBonusAnimation = null;
			[SerializeField]
			private UILabel m_HatTrickBonusLabel = null;
			[SerializeField]
			private PointResultBonusAnimation m_GiantKillingBonusAnimation = null;
			[SerializeField]
			private UILabel m_GiantKillingBonusLabel = null;
			[SerializeField]
			private PointResultBonusAnimation m_WinningStreakBonusAnimation = null;
			[SerializeField]
			private UILabel m_WinningStreakBonusLabel = null;

			/// <summary>
			/// 数値のアニメーションにかかる秒数
			/// </summary>	
			[Header("数値アニメーションの秒数")]
			[SerializeField]
			private float m_NumberAnimationDuration = 0f;
			/// <summary>
			/// 合計ポイントの数値アニメーション
			/// </summary>	
			private NumberChangingAnimation m_TotalPointNumberAnimation = null;

			/// <summary>
			/// サーバからのポイント詳細
			/// </summary>	
			private PvpPointDetails m_PointDetails = null;

			/// <summary>
			/// ボーナスを除いた獲得ポイント
			/// </summary>	
			private int m_SubTotalEarnedBasePoint = 0;
			/// <summary>
			/// ハットトリックボーナス
			/// </summary>	
			private int m_HatTrickBonusPoint = 0;
			/// <summary>
			/// ジャイアンキリングボーナス
			/// </summary>	
			private int m_GiantKillingBonusPoint = 0;

			/// <summary>
			/// ランク増減結果
			/// </summary>	
			private PvpLeagueProxy.RankingResult m_RankingResult;
			/// <summary>
			/// 獲得ポイントの初期色
			/// </summary>	
			private Color m_EarnedPointDefaultColor = new Color();

			/// <summary>
			/// 演出後に呼ばれるコールバック
			/// </summary>	
			private System.Action m_OnCompleteCallback;

			/// <summary>
			/// ポイントの演出段階
			/// </summary>	
			private enum Step
			{
				Init,
				Animation,
				Finish
			}
			/// <summary>
			/// 現在段階
			/// </summary>	
			private Step m_Step = Step.Init;
			/// <summary>
			/// 演出中にスキップ操作をしたか
			/// </summary>	
			private bool m_IsSkipping = false;

			private void Reset()
			{
				Transform t = this.transform;
				m_MainAnimation = t.FindChild("AnimationWrap").GetComponent<PointResultMainAnimation>();
				m_TotalPoint = m_MainAnimation.transform.FindChild("TotalPoint/Label_PointNum").GetComponent<UILabel>();

				Transform pointAddAnime = m_MainAnimation.transform.FindChild("PointAddAnime");
				m_EarnedPoints = new UILabel[]
				{
					m_MainAnimation.transform.FindChild("GetPoint/Label_PointNum").GetComponent<UILabel>(),
					pointAddAnime.FindChild("Label_PointAdd").GetComponent<UILabel>()
				};
				m_EarnedPointBonusUpAnimation = m_EarnedPoints[0].GetComponent<PointResultBonusUpAnimation>();
				m_EarnedPointEffectAnimation = pointAddAnime.GetComponent<PointResultEarnedPointsAnimation>();

				Transform bonusAnimations = m_MainAnimation.transform.FindChild("GetPoint");
				m_HatTrickBonusAnimation = bonusAnimations.FindChild("HatTrick").GetComponent<PointResultBonusAnimation>();
				m_HatTrickBonusLabel = m_HatTrickBonusAnimation.transform.FindChild("Label_Bonus").GetComponent<UILabel>();
				m_GiantKillingBonusAnimation = bonusAnimations.FindChild("GiantKilling").GetComponent<PointResultBonusAnimation>();
				m_GiantKillingBonusLabel = m_GiantKillingBonusAnimation.transform.FindChild("Label_Bonus").GetComponent<UILabel>();
				m_WinningStreakBonusAnimation = bonusAnimations.FindChild("ConsecutiveWin").GetComponent<PointResultBonusAnimation>();
				m_WinningStreakBonusLabel = m_WinningStreakBonusAnimation.transform.FindChild("Label_Bonus").GetComponent<UILabel>();

				var bonusText = m_WinningStreakBonusAnimation.transform.FindChild("BonusEffect").FindChild("BonusText");
				m_BonusPowered = bonusText.FindChild("Label_BonusPowered").GetComponent<UILabel>();
				m_Consecutive = bonusText.FindChild("Label_Consecutive").GetComponent<UILabel>();

				var rank = m_MainAnimation.transform.FindChild("TotalPoint/Rank");
				m_PreviousRank = rank.FindChild("Label_BeforeRanking").GetComponent<UILabel>();
				m_CurrentRank = rank.FindChild("Label_NowRanking").GetComponent<UILabel>();


				// Gives the default one-second count-up when the component is added or reset in
				// the editor.
				m_NumberAnimationDuration = 1.0f;
			}

			/// <summary>
			/// 表示データをセットする
			/// </summary>	
			public void Init(PvpEndMatchOutDto dto)
			{
				m_PointDetails = dto.earnedPointDetails;

				m_HatTrickBonusPoint = PvpPointDetailsUtils.CalcHatTricsPlayerRating(m_PointDetails) * m_PointDetails.hatTrickCoeff;
				m_GiantKillingBonusPoint = m_PointDetails.giantKillingBonus * m_PointDetails.giantKillingCoeff;
				// For example, with subTotalEarnedPoints 50, hat-trick ratings summing to 4 with a
				// coefficient of 2 (8), and a giant-killing bonus of 3 with a coefficient of 2
				// (6), the base is 50 - 14 = 36.
				m_SubTotalEarnedBasePoint = m_PointDetails.subTotalEarnedPoints - (m_HatTrickBonusPoint + m_GiantKillingBonusPoint);

				// ゲーム開始前のポイント
				m_TotalPoint.text = PvpLeagueProxy.ToPointString(m_PointDetails.seasonPreviousPoints);

				// The count-up writes its own text to the total label, with no thousands grouping
				// and a " pts." suffix.
				m_TotalPointNumberAnimation = NumberChangingAnimation.Create(m_TotalPoint.gameObject);
				m_TotalPointNumberAnimation.UseThousands = false;
				m_TotalPointNumberAnimation.Suffix = " pts.";

				foreach (UILabel earnedPoint in m_EarnedPoints)
				{
					// ボーナス前の獲得ポイント
					earnedPoint.text = PvpLeagueProxy.ToPointString(m_SubTotalEarnedBasePoint);
				}

				// Empty when there is no streak. Otherwise the count passed for formatting is
				// winStreakCount + 1, so a stored count of 2 is formatted as 3, followed by the
				// coefficient.
				string winStreakCountText =
					(0 < m_PointDetails.winStreakCount) ?
					"(" + PvpLeagueProxy.ToStreakOfWinCountText(m_PointDetails.winStreakCount + 1) + ") x" + PvpLeagueProxy.ToStreakOfWinsRateText(m_PointDetails.winStreakCoeff) :
					string.Empty;

				m_WinningStreakBonusLabel.text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("MatchResult.PvP.StreakBonus", winStreakCountText);
				m_BonusPowered.text = "x" + PvpLeagueProxy.ToStreakOfWinsRateText(m_PointDetails.winStreakCoeff);
				m_Consecutive.text = PvpLeagueProxy.ToStreakOfWinCountText(m_PointDetails.winStreakCount + 1);

				PvpLeagueData currentLeagueData = dto.userData.leaguesData[Torravan.SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId];

				int previousRank = PvpLeagueProxy.GetNormalizedRank(currentLeagueData.previousDivisionRank, currentLeagueData.divisionRankSize);
				int currentRank = PvpLeagueProxy.GetNormalizedRank(currentLeagueData.divisionRank, currentLeagueData.divisionRankSize);
				m_PreviousRank.text = previousRank.ToString();
				m_CurrentRank.text = currentRank.ToString();
				// Stores the rank shown here on the shared league proxy, so other code can read it
				// as the previous match's rank.
				Torravan.SingletonMono<PvpLeagueProxy>.instance.PrevMatchRank = currentRank;

				m_RankingResult = CalcRankingResult(previousRank, currentRank);

				// Captured before any bonus step recolors the labels; the point addition and skip
				// steps restore this color.
				m_EarnedPointDefaultColor = m_EarnedPoints[0].color;
			}

			/// <summary>
			/// リーグプレースに対する前回と今回のランクの増減結果を返す
			/// </summary>	
			private PvpLeagueProxy.RankingResult CalcRankingResult(int previousRank, int currentRank)
			{
				// A smaller rank number is the better place: going from 5 to 3 gives Up, and from
				// 3 to 5 gives Down.
				if (previousRank == currentRank)
				{
					return PvpLeagueProxy.RankingResult.Stay;
				}
				else if (previousRank < currentRank)
				{
					return PvpLeagueProxy.RankingResult.Down;
				}
				else
				{
					return PvpLeagueProxy.RankingResult.Up;
				}
			}

			/// <summary>
			/// アニメーションを再生する
			/// </summary>	
			public void PlayAnimation(System.Action completeCallback)
			{
				m_OnCompleteCallback = completeCallback;

				// Entering Animation enables the tap-to-skip check in Update.
				m_Step = Step.Animation;

				m_MainAnimation.PlayAnimation(() =>
					{
						PlayHatTrickBonusAnimation(() =>
						{
							PlayGiantKillingBonusAnimation(() =>
							{
								PlayWinningStreakBonusAnimation(() =>
								{
									PlayPointAdditiveAnimation(() =>
									{
										m_MainAnimation.PlayChangeAnimation(m_RankingResult, () =>
											{
												m_Step = Step.Finish;
												OnCompleteAnimation();
											});
									});
								});
							});
						});
					});
			}

			/// <summary>
			/// ハットトリックボーナスを含んだアニメーションを再生する
			/// </summary>	
			private void PlayHatTrickBonusAnimation(System.Action callback)
			{
				// The bonus animation gets two delegates: the first runs the emphasis and raises
				// the earned labels to base plus hat-trick, and the second is the next stage of
				// the chain. With no bonus, the chain continues right away.
				if (0 < m_HatTrickBonusPoint)
				{
					// ふき出しアニメーションをします
					m_HatTrickBonusAnimation.PlayAnimation(() =>
						{
							// 獲得ポイント（ボーナスで強調するアニメーション）
							m_EarnedPointBonusUpAnimation.PlayAnimation(() =>
								{
									// 獲得できたポイントを反映する
									foreach (UILabel earnedPoint in m_EarnedPoints)
									{
										earnedPoint.color = m_HatTrickBonusLabel.color;
										earnedPoint.text = PvpLeagueProxy.ToPointString(m_SubTotalEarnedBasePoint + m_HatTrickBonusPoint);
									}
								});
						}, callback);
				}
				else if (callback != null)
				{
					callback();
				}
			}

			/// <summary>
			/// ジャイアントキリングボーナスを含んだアニメーションを再生する
			/// </summary>	
			private void PlayGiantKillingBonusAnimation(System.Action callback)
			{
				// Same pattern as the hat-trick step; the earned labels now add the giant-killing
				// bonus to base plus hat-trick.
				if (0 < m_GiantKillingBonusPoint)
				{
					// ふき出しアニメーションをします
					m_GiantKillingBonusAnimation.PlayAnimation(() =>
						{
							// 獲得ポイント（ボーナスで強調するアニメーション）
							m_EarnedPointBonusUpAnimation.PlayAnimation(() =>
								{
									// 獲得できたポイントを反映する
									foreach (UILabel earnedPoint in m_EarnedPoints)
									{
										earnedPoint.color = m_GiantKillingBonusLabel.color;
										earnedPoint.text = PvpLeagueProxy.ToPointString(m_SubTotalEarnedBasePoint + m_HatTrickBonusPoint + m_GiantKillingBonusPoint);
									}
								});
						}, callback);
				}
				else if (callback != null)
				{
					callback();
				}
			}

			/// <summary>
			/// 連勝ボーナスを含んだアニメーションを再生する
			/// </summary>	
			private void PlayWinningStreakBonusAnimation(System.Action callback)
			{
				// Shown whenever there is any streak count, rather than a computed bonus value.
				// Its emphasis sets the earned labels to totalEarnedPoints, the final earned
				// figure.
				if (0 < m_PointDetails.winStreakCount)
				{
					// ふき出しアニメーションをします
					m_WinningStreakBonusAnimation.PlayAnimation(() =>
						{
							// 獲得ポイント（ボーナスで強調するアニメーション）
							m_EarnedPointBonusUpAnimation.PlayAnimation(() =>
							{
								// 獲得できたポイントを反映する
								foreach (UILabel earnedPoint in m_EarnedPoints)
								{
									earnedPoint.color = m_WinningStreakBonusLabel.color;
									earnedPoint.text = PvpLeagueProxy.ToPointString(m_PointDetails.totalEarnedPoints);
								}
							});
						}, callback);
				}
				else if (callback != null)
				{
					callback();
				}
			}

			/// <summary>
			/// ポイントを加算するアニメーションを再生する
			/// </summary>	
			private void PlayPointAdditiveAnimation(System.Action callback)
			{
				// Ensures the earned labels show the final total before the addition effect, even
				// when every bonus step was passed over.
				foreach (UILabel earnedPoint in m_EarnedPoints)
				{
					earnedPoint.text = PvpLeagueProxy.ToPointString(m_PointDetails.totalEarnedPoints);
				}

				m_EarnedPointEffectAnimation.PlayAnimation(() =>
					{
						// 白い点滅後に色を戻す
						foreach (UILabel earnedPoint in m_EarnedPoints)
						{
							earnedPoint.color = m_EarnedPointDefaultColor;
						}
					}, () =>
					{
						// Counts the total label from seasonPreviousPoints to seasonCurrentPoints
						// over the configured duration, then continues to the rank change
						// animation.
						int from = m_PointDetails.seasonPreviousPoints;
						int to = m_PointDetails.seasonCurrentPoints;
						m_TotalPointNumberAnimation.RunAnimationWithDuration(m_NumberAnimationDuration, from, to, callback);
					});
			}

			/// <summary>
			/// アニメーションをスキップする
			/// </summary>	
			private void PlaySkipAnimation()
			{
				// Skips each element, including the bonus animations only under the same
				// conditions the chain uses to play them. It then writes the final total, earned
				// points and default color directly.
				m_MainAnimation.PlaySkipAnimation(m_RankingResult);
				m_TotalPointNumberAnimation.SkipAnimation();

				m_EarnedPointBonusUpAnimation.PlaySkipAnimation();
				m_EarnedPointEffectAnimation.PlaySkipAnimation();
				if (0 < m_HatTrickBonusPoint)
				{
					m_HatTrickBonusAnimation.PlaySkipAnimation();
				}
				if (0 < m_GiantKillingBonusPoint)
				{
					m_GiantKillingBonusAnimation.PlaySkipAnimation();
				}
				if (0 < m_PointDetails.winStreakCount)
				{
					m_WinningStreakBonusAnimation.PlaySkipAnimation();
				}

				m_TotalPoint.text = PvpLeagueProxy.ToPointString(m_PointDetails.seasonCurrentPoints);
				foreach (UILabel earnedPoint in m_EarnedPoints)
				{
					earnedPoint.text = PvpLeagueProxy.ToPointString(m_PointDetails.totalEarnedPoints);
					earnedPoint.color = m_EarnedPointDefaultColor;
				}

				// Marks Finish and fires the completion callback at once, without waiting for the
				// skipped animations.
				m_Step = Step.Finish;
				OnCompleteAnimation();
			}

			/// <summary>
			/// アニメーション再生後に呼ぶメソッド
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
					// Reacts to the release of the primary mouse button or touch, and only during
					// the Animation step.
					if (!m_IsSkipping && Input.GetMouseButtonUp(0))
					{
						m_IsSkipping = true;
						PlaySkipAnimation();
					}
					break;

				case Step.Finish:
					break;
				}
			}
		}
	}
}
