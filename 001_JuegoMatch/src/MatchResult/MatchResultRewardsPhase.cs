/*
 * Runs the rewards result phase as a two-page horizontal grid: a Rewards page and a Stats page,
 * each holding its own vertical scroll view. Init fills both pages and sets up the pager, the
 * flick icons and the drag arbitration. Show then waits for the rewards page to finish showing
 * before it enables input and creates the footer. The direction of each drag decides whether the
 * outer grid or an inner list moves. The other one has any active drag cancelled and stays
 * disabled until the drag or the centering ends. Creating the footer also passes its next button
 * to tutorial progression.
 */
using System;
using UnityEngine;
using Torravan;
using FOX3api;

namespace MatchResult
{
	/// <summary>
	/// リザルト・報酬フェーズ
	/// </summary>
	public class MatchResultRewardsPhase : MonoBehaviour
	{
		/// <summary>
		/// Page count for the pager and the flick icons: Rewards is page 0 and Stats is page 1.
		/// </summary>
		private const int GridItemsCount = 2;

		[SerializeField] private UIWidget m_Root;
		[SerializeField] private UIScrollView m_GridScrollView;
		[SerializeField] private UIGrid m_Grid;
		[SerializeField] private Transform m_FlickIconRoot;
		[SerializeField] private Transform m_PagerControlRoot;
		[SerializeField] private MatchResultGridRewards m_PhaseRewards;
		[SerializeField] private MatchResultGridStats m_PhaseStats;

		private FlickIconControl m_FlickIconControl;
		private PagerControl m_PagerControl;
		private WidgetCommonFooter m_Footer;
		private Action m_OnClickCallback;

		/// <summary>
		/// 変数初期化
		/// </summary>
		private void Reset()
		{
			var t = transform;
			m_Root = t.FindChild("MatchResultReward").GetComponent<UIWidget>();
			m_GridScrollView = m_Root.transform.FindChild("Grid Scroll View").GetComponent<UIScrollView>();
			m_Grid = m_GridScrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
			m_FlickIconRoot = m_Root.transform.FindChild("FlickIcon");
			m_PagerControlRoot = m_Root.transform.FindChild("Pager");
			m_PhaseRewards = m_Grid.transform.FindChild("Rewards").GetComponent<MatchResultGridRewards>();
			m_PhaseStats = m_Grid.transform.FindChild("Stats").GetComponent<MatchResultGridStats>();
		}

		/// <summary>
		/// 変数初期化
		/// </summary>
		public void Init(EndComMatchOutDto dto)
		{
			// This phase is always prepared, with no check on the DTO type.
			m_Root.SetAnchor(Torravan.SingletonMono<Torravan.UIManager>.instance.uiCamera.gameObject);

			m_PhaseRewards.Init(dto);
			// The stats page receives the local club name and the opponent name from the match
			// report for its two columns.
			m_PhaseStats.Init(dto, SingletonMono<UserProxy>.instance.GetLocalClubName(), dto.matchReport.opponentName);

			InitPager();

			// 最初は非表示
			m_Root.gameObject.SetActive(false);
		}

		/// <summary>
		/// ページャーの初期化
		/// </summary>
		private void InitPager()
		{
			m_FlickIconControl = FlickIconControl.Create(m_FlickIconRoot.gameObject, GridItemsCount);
			// The icons and the pager stay hidden until the rewards page finishes showing.
			m_FlickIconRoot.gameObject.SetActive(false);

			m_PagerControl = PagerControl.Create(m_PagerControlRoot.gameObject, new PagerControl.Options()
			{
				pageNum = GridItemsCount,
				startPageNo = 0
			});
			m_PagerControl.gameObject.SetActive(false);

			m_GridScrollView.centerOnChild.onCenter = go =>
			{
				// The page index is x position / cellWidth, truncated; for example, x = 0 gives
				// page 0.
				var centeredIndex = (int)(go.transform.localPosition.x / m_Grid.cellWidth);
				m_PagerControl.SetPage(centeredIndex);
				m_FlickIconControl.ModifyFlickIcons(centeredIndex);
			};
			// A horizontal drag on the outer grid takes priority over the inner lists.
			m_GridScrollView.onDragStarted = () =>
			{
				if (WidgetCommonScrollView.ToDirection(UICamera.currentTouch.delta) == WidgetCommonScrollView.Direction.Horizontal)
				{
					if (m_PhaseRewards.ScrollView.isDragging)
					{
						// A Press(true) followed by Press(false) acts as a release, ending the
						// inner list's drag so that both scroll views do not move at once.
						m_PhaseRewards.ScrollView.Press(true);
						m_PhaseRewards.ScrollView.Press(false);
					}
					if (m_PhaseStats.ScrollView.isDragging)
					{
						m_PhaseStats.ScrollView.Press(true);
						m_PhaseStats.ScrollView.Press(false);
					}
					// The inner lists stay disabled until the grid finishes centering on a page,
					// when the onFinished handler below re-enables them.
					m_PhaseRewards.ScrollView.enabled = false;
					m_PhaseStats.ScrollView.enabled = false;
				}
			};
			m_GridScrollView.centerOnChild.onFinished = () =>
			{
				m_PhaseRewards.ScrollView.enabled = true;
				m_PhaseStats.ScrollView.enabled = true;
			};

			// 操作なし
			m_GridScrollView.enabled = false;

			m_PhaseRewards.ScrollView.onDragStarted = () =>
			{
				// A vertical drag inside the rewards list cancels any outer drag in progress and
				// locks the outer grid until this list's drag finishes.
				if (WidgetCommonScrollView.ToDirection(UICamera.currentTouch.delta) == WidgetCommonScrollView.Direction.Vertical)
				{
					if (m_GridScrollView.isDragging)
					{
						m_GridScrollView.Press(true);
						m_GridScrollView.Press(false);
					}
					m_GridScrollView.enabled = false;
				}
			};
			m_PhaseRewards.ScrollView.onDragFinished = () =>
			{
				(m_GridScrollView).enabled = true;
			};
			// Stays disabled until Show's completion callback.
			m_PhaseRewards.ScrollView.enabled = false;

			m_PhaseStats.ScrollView.onDragStarted = () =>
			{
				// The same vertical-drag arbitration applies to the stats list.
				if (WidgetCommonScrollView.ToDirection(UICamera.currentTouch.delta) == WidgetCommonScrollView.Direction.Vertical)
				{
					if (m_GridScrollView.isDragging)
					{
						m_GridScrollView.Press(true);
						m_GridScrollView.Press(false);
					}
					m_GridScrollView.enabled = false;
				}
			};
			m_PhaseStats.ScrollView.onDragFinished = () =>
			{
				(m_GridScrollView).enabled = true;
			};
			// Stays disabled until Show's completion callback.
			m_PhaseStats.ScrollView.enabled = false;
		}

		/// <summary>
		/// 初期化終了時
		/// </summary>
		public bool IsFinishedInit()
		{
			// All setup in Init is synchronous, so this always reports completion.
			return true;
		}

		/// <summary>
		/// UI表示
		/// </summary>
		public void Show(Action callback)
		{
			// Unlike the league phase, there is no early return, so the callback runs only after
			// the next button is pressed.
			m_OnClickCallback = callback;
			m_Root.gameObject.SetActive(true);

			// Dragging, the pager and the footer become available only after the rewards page
			// reports that it has finished showing.
			m_PhaseRewards.Show(() =>
			{
				// ドラッグ可能
				m_GridScrollView.enabled = true;

				// ドラッグ可能
				m_PhaseRewards.ScrollView.enabled = true;
				m_PhaseStats.ScrollView.enabled = true;

				// フリックアイコンとページャーを表示
				m_FlickIconRoot.gameObject.SetActive(true);
				m_PagerControl.gameObject.SetActive(true);

				ShowFooter();
			});
		}

		/// <summary>
		/// フッター表示
		/// </summary>
		private void ShowFooter()
		{
			var parent = Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();
			var options = new WidgetCommonFooter.Options
			{
				nextButtonPressed = OnNextButtonPressed
			};
			m_Footer = WidgetCommonFooter.Create(parent, options);

			// チュートリアル進行
			var widget = m_Footer.GetNextButtonWidget();
			SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode(widget, null, null);
			SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorialIfInTutorialMode(widget, null, null);
		}

		/// <summary>
		/// 次へボタン押下時のコールバック
		/// </summary>
		private void OnNextButtonPressed(object param)
		{
			// The footer lives under the scene UI, not m_Root, so it is destroyed explicitly
			// before the root is hidden and the callback runs.
			GameObjectHelper.SafeDestroy(m_Footer.gameObject);

			m_Root.gameObject.SetActive(false);

			if (m_OnClickCallback != null)
			{
				m_OnClickCallback();
			}
		}
	}
}
