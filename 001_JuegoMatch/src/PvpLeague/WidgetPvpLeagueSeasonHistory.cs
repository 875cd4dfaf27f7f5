/*
 * Shows one entry of the season history list: the season name, a promotion, stay or demotion
 * marker, the division icon and the final rank. Create instantiates the prefab under a parent and
 * returns its component; the caller then passes a PvpSeasonSummary to SetHistory. With isFirst
 * set, the whole result group is switched off instead of a marker being chosen.
 */
using FOX3api;
using UnityEngine;
using Torravan;

namespace PvpLeague
{
    /// <summary>
    /// シーズン履歴クラス。
    /// </summary>
    public class WidgetPvpLeagueSeasonHistory : UnityEngine.MonoBehaviour
    {
        /// <summary> シーズン名。 </summary>
        [SerializeField, Header("シーズン名")] private UILabel m_SeasonName;

        /// <summary> 結果アイコン。 </summary>
        [SerializeField, Header("リザルト")] private Transform m_Result;

        /// <summary> 昇格結果アイコン。 </summary>
        [SerializeField] private UISprite m_ResultPromotion;

        /// <summary> 維持結果アイコン。 </summary>
        [SerializeField] private UISprite m_ResultStay;

        /// <summary> 降格結果アイコン。 </summary>
        [SerializeField] private UISprite m_ResultDemotion;

        /// <summary> ディビジョンアイコン。 </summary>
        [SerializeField, Header("ディビジョンアイコン")] private UITexture m_DivisionIcon;

        /// <summary> ランキング。 </summary>
        [SerializeField, Header("ランキング")] private UILabel m_Rank;

        /// <summary>
        /// 生成する。
        /// </summary>
        public static WidgetPvpLeagueSeasonHistory Create(GameObject parent, GameObject prefab)
        {
            // AddChild instantiates the prefab under parent. The prefab root must carry this
            // component, or GetComponent returns null and the Init call throws.
            var go = NGUITools.AddChild(parent, prefab);
            var widget = go.GetComponent<WidgetPvpLeagueSeasonHistory>();
            widget.Init();
            return widget;
        }

        /// <summary>
        /// 初期化する。
        /// </summary>
        private void Init()
        {
        }

        /// <summary>
        /// リセットする。
        /// </summary>
        private void Reset()
        {
            // Runs in the editor on reset and binds fields by child name. The three result markers
            // are expected directly under the Result child.
            var rootTranform = this.transform;
            this.m_SeasonName = rootTranform.FindChild("SeasonName").GetComponent<UILabel>();
            this.m_Result = rootTranform.FindChild("Result");
            this.m_ResultPromotion = this.m_Result.FindChild("Promotion").GetComponent<UISprite>();
            this.m_ResultStay = this.m_Result.FindChild("Stay").GetComponent<UISprite>();
            this.m_ResultDemotion = this.m_Result.FindChild("Demotion").GetComponent<UISprite>();
            this.m_DivisionIcon = rootTranform.FindChild("DivisionIcon").GetComponent<UITexture>();
            this.m_Rank = rootTranform.FindChild("Rank").GetComponent<UILabel>();
        }

        /// <summary>
        /// 履歴を設定する。
        /// </summary>
        public void SetHistory(FOX3api.PvpSeasonSummary history, bool isFirst)
        {
            SetSeasonName(history.seasonNumber);

            // 前回シーズンの昇降格情報
            // 最初にプレイしたシーズンの場合は、前回シーズンが存在しないため、表示しない
            if (isFirst)
            {
                // Deactivating the parent hides every marker at once and leaves the markers' own
                // active states as they were.
                this.m_Result.gameObject.SetActive(false);
            }
            else
            {
                SetSeasonResult(history.seasonResult);
            }

            SetDivisionIcon(history.division);

            SetRank(history.rank);
        }

        /// <summary>シーズン名を設定する。</summary>
        private void SetSeasonName(int seasonNumber)
        {
            m_SeasonName.text = PvpLeagueProxy.ToSeasonName(seasonNumber);
        }

        /// <summary>シーズンリザルトを設定する。</summary>
        private void SetSeasonResult(FOX3api.SeasonResult result)
        {
            // All three flags start false, so a result outside the three cases hides every marker;
            // each listed case shows exactly one.
            var isPromotion = false;
            var isStay = false;
            var isDemotion = false;

            switch (result)
            {
                case SeasonResult.PROMOTION:
                    isPromotion = true;
                    break;
                case SeasonResult.STAY:
                    isStay = true;
                    break;
                case SeasonResult.DEMOTION:
                    isDemotion = true;
                    break;
            }

            // Each marker is set explicitly, so a marker from an earlier call on this widget
            // cannot stay visible.
            m_ResultPromotion.gameObject.SetActive(isPromotion);
            m_ResultStay.gameObject.SetActive(isStay);
            m_ResultDemotion.gameObject.SetActive(isDemotion);
        }

        /// <summary>ディビジョンアイコンを設定する。</summary>
        private void SetDivisionIcon(int divisionId)
        {
            // The texture comes from the shared loader keyed by division id, the same lookup the
            // ranking rows use.
            m_DivisionIcon.mainTexture = SingletonMono<PlayerItemTextureLoader>.instance
                .GetPvpLeagueDivisionIconTexture(divisionId);
        }

        /// <summary>ランキングを設定する。</summary>
        private void SetRank(int rank)
        {
            // Uses the same rank-to-text formatting as the ranking rows, so both screens show
            // ranks alike.
            m_Rank.text = PvpLeagueProxy.ToRankingString(rank);
        }
    }
}
