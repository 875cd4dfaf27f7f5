/*
 * Runs the league rank-point result phase. It is a two-page horizontal grid (summary result, then
 * detail) with a pager, flick icons and a footer that holds a next button. Init prepares the
 * content only when the DTO is exactly a PvpEndMatchOutDto; for any other DTO, Show just invokes
 * its callback and nothing appears. Show plays the summary widget's animation, then enables
 * swiping, reveals the pager and flick icons and creates the footer. The next button removes the
 * footer, hides the phase and hands control back. The detail widget animates the first time the
 * grid settles on page 1.
 */
using System;
using UnityEngine;
using FOX3api;

namespace MatchResult
{
    /// <summary>
    /// リーグマッチ：リザルト・ポイントフェーズ
    /// </summary>
    public class MatchResultLeagueRankPointPhase : MonoBehaviour
    {
        /// <summary>
        /// Page count for both the pager and the flick icons: Summary is page 0 and Detail is page
        /// 1.
        /// </summary>
        private const int GridItemsCount = 2;

        [SerializeField] private UIWidget m_Root;
        [SerializeField] private UIScrollView m_GridScrollView;
        [SerializeField] private UIGrid m_Grid;
        [SerializeField] private Transform m_FlickIconRoot;
        [SerializeField] private Transform m_PagerControlRoot;
        [SerializeField] private WidgetLeagueRankMatchPointResult m_PhaseResult;
        [SerializeField] private WidgetLeagueRankMatchPointDetail m_PhaseDetail;

        private FlickIconControl m_FlickIconControl;
        private PagerControl m_PagerControl;
        private WidgetCommonFooter m_Footer;

        private Action m_OnClickCallback;

        /// <summary>
        /// Set only when Init received a PvP DTO; Show uses it to decide whether to display
        /// anything.
        /// </summary>
        private bool m_WillBeShown = false;
        /// <summary>
        /// Ensures the detail animation plays once, even if the user swipes back and forth.
        /// </summary>
        private bool m_IsDetailAnimationPlayed = false;

        /// <summary>
        /// 変数初期化
        /// </summary>
        private void Reset()
        {
            // Editor-time wiring that finds children by fixed hierarchy paths, so renaming prefab
            // children breaks these lookups.
            var t = transform;
            m_Root = t.FindChild("MatchResultLeagueRankPoint").GetComponent<UIWidget>();
            m_GridScrollView = m_Root.transform.FindChild("Grid Scroll View").GetComponent<UIScrollView>();
            m_Grid = m_GridScrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
            m_FlickIconRoot = m_Root.transform.FindChild("FlickIcon");
            m_PagerControlRoot = m_Root.transform.FindChild("Pager");
            m_PhaseResult = m_Grid.transform.FindChild("Summary/WidgetLeagueRankMatchPointResult").GetComponent<WidgetLeagueRankMatchPointResult>();
            m_PhaseDetail = m_Grid.transform.FindChild("Detail/WidgetLeagueRankMatchPointDetail").GetComponent<WidgetLeagueRankMatchPointDetail>();
        }

        /// <summary>
        /// 変数初期化
        /// </summary>
        public void Init(EndComMatchOutDto dto)
        {
            // An exact type comparison, so a subclass of PvpEndMatchOutDto does not take this
            // branch.
            if (dto.GetType() == typeof(PvpEndMatchOutDto))
            {
                m_Root.SetAnchor(Torravan.SingletonMono<Torravan.UIManager>.instance.uiCamera.gameObject);

                // Both widgets receive the same DTO cast to the PvP type; the cast is safe inside
                // this branch.
                m_PhaseResult.Init(dto as PvpEndMatchOutDto);
                m_PhaseDetail.Init(dto as PvpEndMatchOutDto);

                InitPager();

                m_WillBeShown = true;
            }

            // 最初は非表示
            m_Root.gameObject.SetActive(false);
        }

        /// <summary>
        /// ページャーの初期化
        /// </summary>
        private void InitPager()
        {
            m_FlickIconControl = FlickIconControl.Create(m_FlickIconRoot.gameObject, GridItemsCount);
            // The icons and the pager stay hidden until the summary animation finishes in Show.
            m_FlickIconRoot.gameObject.SetActive(false);

            m_PagerControl = PagerControl.Create(m_PagerControlRoot.gameObject, new PagerControl.Options()
            {
                pageNum = GridItemsCount,
                startPageNo = 0
            });
            m_PagerControl.gameObject.SetActive(false);

            m_GridScrollView.centerOnChild.onCenter = go =>
            {
                // The page index comes from the cell's x position divided by the cell width and
                // truncated to an int. For example, x = 640 with cellWidth 640 gives page 1.
                var centeredIndex = (int)(go.transform.localPosition.x / m_Grid.cellWidth);
                m_PagerControl.SetPage(centeredIndex);
                m_FlickIconControl.ModifyFlickIcons(centeredIndex);
            };
            m_GridScrollView.centerOnChild.onFinished = () =>
            {
                var go = m_GridScrollView.centerOnChild.centeredObject;
                var index = (int)(go.transform.localPosition.x / m_Grid.cellWidth);
                // The detail animation starts only when centering settles on page 1 and has not
                // played before.
                if (!m_IsDetailAnimationPlayed && index == 1)
                {
                    m_IsDetailAnimationPlayed = true;
                    m_PhaseDetail.PlayAnimation();
                }
            };

            // 操作なし
            m_GridScrollView.enabled = false;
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
            // When there is no PvP data, the callback still runs immediately, so the surrounding
            // result flow continues without this phase.
            if (!m_WillBeShown)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            // Kept until the next button is pressed in OnNextButtonPressed.
            m_OnClickCallback = callback;
            m_Root.gameObject.SetActive(true);

            m_PhaseResult.PlayAnimation(() =>
            {
                // ドラッグ可能
                m_GridScrollView.enabled = true;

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
            // The footer is parented to the current scene's UI rather than to m_Root, so hiding
            // m_Root does not remove it and it is destroyed explicitly later.
            var parent = Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();
            var options = new WidgetCommonFooter.Options
            {
                nextButtonPressed = OnNextButtonPressed
            };
            m_Footer = WidgetCommonFooter.Create(parent, options);
        }

        /// <summary>
        /// 次へボタン押下時のコールバック
        /// </summary>
        private void OnNextButtonPressed(object param)
        {
            // The footer is destroyed and the root hidden before the callback runs, so whatever
            // the callback starts does not overlap this phase's UI.
            Torravan.GameObjectHelper.SafeDestroy(m_Footer.gameObject);

            m_Root.gameObject.SetActive(false);

            if (m_OnClickCallback != null)
            {
                m_OnClickCallback();
            }
        }

    }
}
