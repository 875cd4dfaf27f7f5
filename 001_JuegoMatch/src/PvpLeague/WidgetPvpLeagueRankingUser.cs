/*
 * Fills one row of the league ranking list with a highlight plate, name, division icon, a player
 * card built from the captain, rank, points and a link-button caption. SetUser is the single entry
 * point. It wires the row's tap to the caller's callback, passing back whether the row is the
 * viewer's own, then calls each private setter. Each setter overwrites its element, and
 * SetPlayerItem clears old children first, so calling SetUser again on one row does not pile up
 * content.
 */
using FOX3api;
using UnityEngine;
using Torravan;

namespace PvpLeague
{
    /// <summary>
    /// ユーザークラス。
    /// </summary>
    public class WidgetPvpLeagueRankingUser : UnityEngine.MonoBehaviour
    {
        /// <summary> ユーザー背景。 </summary>
        [SerializeField] private Transform m_UserBackgroundPlate;

        /// <summary> プレイヤーアイテムの親。 </summary>
        [SerializeField] private Transform m_PlayerItemParent;

        /// <summary> ディビジョンアイコン。 </summary>
        [SerializeField] private UITexture m_DivisionIcon;

        /// <summary> ユーザー名。 </summary>
        [SerializeField] private UILabel m_UserName;

        /// <summary> ランキング。 </summary>
        [SerializeField] private UILabel m_Ranking;

        /// <summary> ポイント。 </summary>
        [SerializeField] private UILabel m_Points;

        /// <summary> ボタンの文言。 </summary>
        [SerializeField] private UILabel m_ButtonName;

        /// <summary>
        /// リセットする。
        /// </summary>
        private void Reset()
        {
            // Runs in the editor on reset and binds fields from fixed child paths. The points
            // label and the button caption sit one level deeper, under Points and LinkButton.
            var tran = this.transform;
            m_UserBackgroundPlate = tran.FindChild("UserPlate");
            m_PlayerItemParent = tran.FindChild("PlayerItemParent");
            m_DivisionIcon = tran.FindChild("DivisionIcon").GetComponent<UITexture>();
            m_UserName = tran.FindChild("UserName").GetComponent<UILabel>();
            m_Ranking = tran.FindChild("Ranking").GetComponent<UILabel>();
            m_Points = tran.FindChild("Points/Points").GetComponent<UILabel>();
            m_ButtonName = tran.FindChild("LinkButton/Label").GetComponent<UILabel>();
        }

        /// <summary>
        /// ユーザーを設定する。
        /// </summary>
        public void SetUser(bool isUser, string name, int divisionId,
            FOX3api.SimplePlayer captain, int rank, int points, System.Action<bool> clickCallback)
        {
            // タップ完了時に呼び出す
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(gameObject,
                delegate(object param)
                {
                    // The null check lets callers pass no callback. isUser is captured from this
                    // SetUser call and handed back, so the caller can tell the own row from the
                    // others.
                    if (clickCallback != null)
                    {
                        clickCallback(isUser);
                    }
                }, null);

            SetUserPlate(isUser);

            SetUserName(name);

            SetDivisionIcon(divisionId);

            // The captain arrives as a SimplePlayer and is converted here because SetPlayerItem
            // and PlayerItem.Create take a full Player.
            var player = PlayerAPIUtility.ConvertSimplePlayerToPlayer(captain);
            SetPlayerItem(player);

            SetRanking(rank);

            SetPoints(points);

            SetLinkButton(isUser);
        }

        /// <summary>ユーザー背景を設定する</summary>
        private void SetUserPlate(bool isUser)
        {
            // The plate is shown only when isUser is true and hidden otherwise, which also clears
            // it when the row is given different data.
            m_UserBackgroundPlate.gameObject.SetActive(isUser);
        }

        /// <summary>プレイヤーアイテムを設定する。</summary>
        private void SetPlayerItem(FOX3api.Player player)
        {
            // 親オブジェクトを全て削除
            GameObjectHelper.DestroyAllChildren(m_PlayerItemParent);

            // The old children were destroyed just before, so repeated calls leave one card under
            // the parent. Tap mode NONE is set on that card.
            var playerItem = PlayerItem.Create(m_PlayerItemParent.gameObject, player, null);
            playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
        }

        /// <summary>ディビジョンアイコンを設定する。</summary>
        private void SetDivisionIcon(int divisionId)
        {
            m_DivisionIcon.mainTexture = SingletonMono<PlayerItemTextureLoader>.instance
                .GetPvpLeagueDivisionIconTexture(divisionId);
        }

        /// <summary>ユーザー名を設定する。</summary>
        private void SetUserName(string name)
        {
            m_UserName.text = name;
        }

        /// <summary>ランキングを設定する。</summary>
        private void SetRanking(int ranking)
        {
            m_Ranking.text = PvpLeagueProxy.ToRankingString(ranking);
        }

        /// <summary>ポイントを設定する。</summary>
        private void SetPoints(int points)
        {
            m_Points.text = PvpLeagueProxy.ToPointString(points);
        }

        /// <summary>リンクボタンを設定する。</summary>
        private void SetLinkButton(bool isUser)
        {
            // The own row's caption is the season-history key and other rows get the
            // team-information key, matching the two paths the ranking scene's callback takes.
            var key = isUser ? "PvP.SeasonHistory" : "PvP.TeamInfomation";
            m_ButtonName.text = SingletonMono<LocalizationProxy>.instance.GetKey(key);
        }
    }
}
