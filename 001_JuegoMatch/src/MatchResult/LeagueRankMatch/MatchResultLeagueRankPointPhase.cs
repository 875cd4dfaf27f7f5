/*
 * Runs the league rank point phase of the match result, with a summary page and a detail page laid
 * side by side in a grid. Init fills both widgets, but only when the result object is exactly a
 * PvP end-match result, and it hides the root either way. Show plays the summary animation and
 * then creates a footer. The footer's middle button flips between the two pages, and its next
 * button tears the phase down and invokes the callback given to Show. When Init did not accept the
 * data, Show calls the callback at once, so the caller's flow continues unchanged.
 */
using UnityEngine;

namespace MatchResult
{
	namespace LeagueRankMatch
	{
		public class MatchResultLeagueRankPointPhase : MonoBehaviour
		{
			/// <summary>
			/// ウィジェットのルート
			/// </summary>	
			[SerializeField]
			private UIWidget m_Root = null;
			/// <summary>
			/// ページ遷移する際に必要なGrid
			/// </summary>	
			[SerializeField]
			private UIGrid m_Grid = null;
			/// <summary>
			/// サマリー部
			/// </summary>	
			[SerializeField]
			private WidgetLeagueRankMatchPointResult m_PhaseResult = null;
			/// <summary>
			/// 詳細部
			/// </summary>	
			[SerializeField]
			private WidgetLeagueRankMatchPointDetail m_PhaseDetail = null;
			/// <summary>
			/// フッター
			/// </summary>	
			private WidgetCommonFooter m_Footer = null;
			
			/// <summary>
			/// ポイント詳細フェーズが終了したときに呼ばれるコールバック
			/// </summary>	
			private System.Action m_OnClickCallback = null;

			/// <summary>
			/// ポイントを表示するのか
			/// </summary>	
			private bool m_WillBeShown = false;

			/// <summary>
			/// 詳細のアニメーションを再生済みか
			/// </summary>
			private bool m_IsDetailAnimationPlayed = false;

			/// <summary>
			/// Looks up the serialized references by their child paths in the hierarchy; a renamed
			/// child makes FindChild return null and the GetComponent call fail.
			/// </summary>
			private void Reset()
			{
				Transform t = this.transform;
				m_Root = t.FindChild("MatchResultLeagueRankPoint").GetComponent<UIWidget>();
				m_Grid = m_Root.transform.FindChild("Grid Scroll View/Grid").GetComponent<UIGrid>();
				m_PhaseResult = m_Grid.transform.FindChild("Summary/WidgetLeagueRankMatchPointResult").GetComponent<WidgetLeagueRankMatchPointResult>();
				m_PhaseDetail = m_Grid.transform.FindChild("Detail/WidgetLeagueRankMatchPointDetail").GetComponent<WidgetLeagueRankMatchPointDetail>();
			}

			/// <summary>
			/// 表示データをセットする
			/// </summary>	
			public void Init(FOX3api.EndComMatchOutDto dto)
			{
				// Compares the exact runtime type, so a subclass of the PvP result does not enable
				// the phase.
				if (dto.GetType() == typeof(FOX3api.PvpEndMatchOutDto))
				{
					m_Root.SetAnchor(Torravan.SingletonMono<Torravan.UIManager>.instance.uiCamera.gameObject);

					m_PhaseResult.Init(dto as FOX3api.PvpEndMatchOutDto);
					m_PhaseDetail.Init(dto as FOX3api.PvpEndMatchOutDto);

					m_WillBeShown = true;
				}

				// The root is hidden on both paths; Show makes it visible again only when the data
				// was accepted.
				m_Root.gameObject.SetActive(false);
			}

			/// <summary>
			/// 演出ウィジェットが初期化を終えたかどうかを返す
			/// </summary>	
			public bool IsFinishedInit()
			{
				// Returns true unconditionally, because Init does its setup synchronously.
				return true;
			}

			/// <summary>
			/// ポイントの演出を開始する
			/// </summary>	
			public void Show(System.Action callback)
			{
				if (!m_WillBeShown)
				{
					if (callback != null) callback();
					return;
				}

				m_OnClickCallback = callback;

				m_Root.gameObject.SetActive(true);
				// The footer is created only after the summary animation completes, so the middle
				// and next buttons cannot be used while it plays.
				m_PhaseResult.PlayAnimation(() =>
					{
						ShowFooter();
					});
			}

			/// <summary>
			/// フッターを表示する
			/// </summary>	
			private void ShowFooter()
			{
				GameObject nowSceneUI = Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();
				WidgetCommonFooter.Options options = new WidgetCommonFooter.Options()
				{
					middleButtonLabel = string.Empty,
					middleButtonPressed = OnMiddleButtonPressed,
					nextButtonPressed = OnNextButtonPressed
				};
				m_Footer = WidgetCommonFooter.Create(nowSceneUI, options);

				// Must run after the footer exists, because SetMiddleButtonLabel writes to
				// m_Footer.
				SetMiddleButtonLabel(PageType.Summary);
			}

			/// <summary>
			/// ウィジェットの種別
			/// </summary>	
			private enum PageType
			{
				Summary,
				Detail
			}
			/// <summary>
			/// 現在のページ
			/// </summary>	
			private PageType m_PageType = PageType.Summary;
			/// <summary>
			/// ページ種別を変更する
			/// </summary>	
			private void ChangePageType()
			{
				switch (m_PageType)
				{
				case PageType.Summary:
					m_PageType = PageType.Detail;
					// On the first visit to Detail, the footer is hidden until the detail
					// animation's callback marks it played and shows the footer again. Later
					// visits skip the animation.
					if (!m_IsDetailAnimationPlayed)
					{
						m_Footer.gameObject.SetActive(false);
						m_PhaseDetail.PlayAnimation(() =>
							{
								m_IsDetailAnimationPlayed = true;
								m_Footer.gameObject.SetActive(true);
							});
					}
					break;

				case PageType.Detail:
					m_PageType = PageType.Summary;
					break;
				}

				SetPageGridPosition(m_PageType);
				SetMiddleButtonLabel(m_PageType);
			}

			/// <summary>
			/// ページ種別に応じてグリッドの位置を調整する
			/// </summary>	
			private void SetPageGridPosition(PageType pageType)
			{
				switch (pageType)
				{
				case PageType.Summary:
					m_Grid.transform.localPosition = new Vector3(0, 0, 0);
					// Turning the object off and on again re-runs its disable and enable handling
					// each time the page is revisited.
					m_PhaseResult.gameObject.SetActive(false);
					m_PhaseResult.gameObject.SetActive(true);
					break;

				case PageType.Detail:
					// Shifting the grid left by one cell width brings the second cell, the detail
					// page, into view.
					m_Grid.transform.localPosition = new Vector3(-m_Grid.cellWidth, 0, 0);
					// The detail widget is toggled only once its first animation has been recorded
					// as played, so the animation just started in ChangePageType is not
					// interrupted.
					if (m_IsDetailAnimationPlayed)
					{
						m_PhaseDetail.gameObject.SetActive(false);
						m_PhaseDetail.gameObject.SetActive(true);
					}
					break;
				}
			}

			/// <summary>
			/// ミドルボタンのラベルを変更する
			/// </summary>	
			private void SetMiddleButtonLabel(PageType pageType)
			{
				string key = null;
				// The label names the page the button leads to: the Summary page offers point
				// details, and the Detail page offers season points.
				switch (pageType)
				{
				case PageType.Summary:
					key = "MatchResult.PvP.MiddleButton.PointDetail";
					break;

				case PageType.Detail:
					key = "MatchResult.PvP.MiddleButton.SeasonPoint";
					break;
				}
				m_Footer.SetMiddleButtonText(Torravan.SingletonMono<LocalizationProxy>.instance.GetKey(key));
			}

			/// <summary>
			/// ミドルボタン押下時
			/// </summary>	
			private void OnMiddleButtonPressed(object param)
			{
				ChangePageType();
			}

			/// <summary>
			/// ネクストボタン押下時
			/// </summary>	
			private void OnNextButtonPressed(object param)
			{
				// Removes the footer and hides the root before the callback runs, so the next
				// phase starts with this phase's UI gone.
				Torravan.GameObjectHelper.SafeDestroy(m_Footer.gameObject);
				m_Root.gameObject.SetActive(false);

				if (m_OnClickCallback != null)
				{
					m_OnClickCallback();
				}
			}

			void Start()
			{

			}

			void Update()
			{

			}
		}
	}
}
