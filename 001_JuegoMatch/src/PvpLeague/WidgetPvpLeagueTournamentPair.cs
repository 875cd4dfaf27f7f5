/*
 * Builds one match pair in the bracket as two user rows stacked in a grid, each showing a player
 * card, a name and up to three match score slots. SetMatchPair looks up both players and decides
 * which row, if any, belongs to the local user. It then picks big or small prefabs and winner
 * colors to match. SetEmptyPair fills both rows with placeholders instead. Either setter then
 * sizes the grid cells to the first row's height and repositions, and IsLoaded lets the caller
 * wait until both rows have loaded their player cards.
 */
using FOX3api;
using Torravan;
using UnityEngine;

namespace PvpLeague
{
    public class WidgetPvpLeagueTournamentPair : MonoBehaviour
    {
        /// <summary>
        /// 親NGUIのRepositionを行うGrid
        /// </summary>
        [SerializeField]
        private UIGrid m_UsersGrid;

        /// <summary>
        /// ユーザの大きいキャラ用プレハブ
        /// </summary>
        [SerializeField]
        private GameObject m_UserBigPrefab;

        /// <summary>
        /// 相手の大きいキャラ用プレハブ
        /// </summary>
        [SerializeField]
        private GameObject m_OpponentBigPrefab;

        /// <summary>
        /// どちらともユーザでないときの小さいキャラ用プレハブ
        /// </summary>
        [SerializeField]
        private GameObject m_OtherSmallPrefab;


        /// <summary>
        /// ユーザ勝利時の色
        /// </summary>
        [SerializeField, Header("ユーザ勝利時の色")]
        private Color m_UserWinScoreColor;

        /// <summary>
        /// 相手勝利時の色
        /// </summary>
        [SerializeField, Header("相手勝利時の色")]
        private Color m_OpponentWinScoreColor;


        /// <summary>
        /// Both rows are created by SetMatchPair or SetEmptyPair and stay null until one of them
        /// runs.
        /// </summary>
        private WidgetPvpLeagueTournamentUser m_WidgetUser1;

        private WidgetPvpLeagueTournamentUser m_WidgetUser2;


        /// <summary>
        /// 双方のPlayerItemが生成完了したか
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                // Before a setter has run there is nothing to wait for yet, so the pair counts as
                // not loaded.
                if (m_WidgetUser1 == null || m_WidgetUser2 == null)
                {
                    return false;
                }

                return m_WidgetUser1.IsLoaded && m_WidgetUser2.IsLoaded;
            }
        }


        /// <summary>
        /// インスタンス生成
        /// </summary>
        public static WidgetPvpLeagueTournamentPair Create(GameObject parent, GameObject prefab)
        {
            var gameObject = NGUITools.AddChild(parent, prefab);

            WidgetPvpLeagueTournamentPair instance = gameObject.GetComponent<WidgetPvpLeagueTournamentPair>();
            instance.Init();

            return instance;
        }

        private void Init()
        {
        }


        /// <summary>
        /// ペアのセット
        /// </summary>
        public void SetMatchPair(int matchCount, PvpTournamentMatchingData matching)
        {
            // プレイヤー情報取得
            var user1 = SingletonMono<PvpLeagueProxy>.instance.GetTournamentUserDetail(matching.clientId1);
            var user2 = SingletonMono<PvpLeagueProxy>.instance.GetTournamentUserDetail(matching.clientId2);

            // ユーザと一致しているか
            var foxUser = SingletonMono<GameWork>.instance.FoxUser;
            var isUser1 = user1.clientId == foxUser.clientId;
            var isUser2 = user2.clientId == foxUser.clientId;

            // If neither id matches the local user, both rows stay Other with the small prefab and
            // black win scores; if both ids matched, the first branch applies.
            var userType1 = PvpLeagueUserTypes.Other;
            var userType2 = PvpLeagueUserTypes.Other;
            var userPrefab1 = m_OtherSmallPrefab;
            var userPrefab2 = m_OtherSmallPrefab;
            var winScoreColor1 = Color.black;
            var winScoreColor2 = Color.black;

            if (isUser1 == true)
            {
                userType1 = PvpLeagueUserTypes.User;
                userType2 = PvpLeagueUserTypes.Opponent;
                userPrefab1 = m_UserBigPrefab;
                userPrefab2 = m_OpponentBigPrefab;
                winScoreColor1 = m_UserWinScoreColor;
                winScoreColor2 = m_OpponentWinScoreColor;
            }
            else if (isUser2 == true)
            {
                userType1 = PvpLeagueUserTypes.Opponent;
                userType2 = PvpLeagueUserTypes.User;
                userPrefab1 = m_OpponentBigPrefab;
                userPrefab2 = m_UserBigPrefab;
                winScoreColor1 = m_OpponentWinScoreColor;
                winScoreColor2 = m_UserWinScoreColor;
            }

            // ユーザセット
            m_WidgetUser1 = WidgetPvpLeagueTournamentUser.Create(m_UsersGrid.gameObject, userPrefab1);
            m_WidgetUser2 = WidgetPvpLeagueTournamentUser.Create(m_UsersGrid.gameObject, userPrefab2);

            // The local user's row is filled from the logged-in account (its deck captain and club
            // name) rather than from the looked-up tournament detail.
            if (isUser1 == true)
            {
                m_WidgetUser1.SetUser(foxUser, false);
            }
            else
            {
                m_WidgetUser1.SetUser(userType1, user1, false);
            }

            if (isUser2 == true)
            {
                m_WidgetUser2.SetUser(foxUser, false);
            }
            else
            {
                m_WidgetUser2.SetUser(userType2, user2, false);
            }

            // 得点セット
            var goalIndex = 0;
            // A missing score list counts as no matches played. Example: two scores with
            // matchCount 3 fill slots 0 and 1 from data, and the second loop pads slot 2 as empty.
            // Each add takes the next score slot of a user row, so the scores plus the padding
            // must fit in its slots.
            var goalMin = (matching.scores != null) ? matching.scores.Count : 0;
            for(var i = goalMin; goalIndex < i; goalIndex++)
            {
                var score = matching.scores[goalIndex];
                var hasPk = PvpLeagueProxy.HasPk(score);
                var isUser1Win = PvpLeagueProxy.IsUser1Win(score);
                // Each row gets its own win flag and goals; a losing slot is drawn in white inside
                // the score slot, so only the winner's color shows.
                m_WidgetUser1.AddScore(isUser1Win, hasPk, score.user1Goals, score.user1Pk, winScoreColor1);
                m_WidgetUser2.AddScore(!isUser1Win, hasPk, score.user2Goals, score.user2Pk, winScoreColor2);
            }
            for (; goalIndex < matchCount; goalIndex++)
            {
                m_WidgetUser1.AddEmptyScore();
                m_WidgetUser2.AddEmptyScore();
            }

            // 負敗者レイヤーの設定
            if (goalMin == 3)
            {
                // The loser overlay appears only once all three scores exist; the overall winner
                // comes from the whole matching, not from the last score.
                var isWin = PvpLeagueProxy.IsUser1Win(matching);
                m_WidgetUser1.SetLoser(!isWin);
                m_WidgetUser2.SetLoser(isWin);
            }

            // Gridの高さをWidgetの高さに変更し、Repositionする
            m_UsersGrid.cellHeight = m_WidgetUser1.GetComponent<UIWidget>().height;
            m_UsersGrid.Reposition();
        }


        /// <summary>
        /// 空ペアのセット
        /// </summary>
        public void SetEmptyPair(int matchCount)
        {
            // Placeholder rows use the small prefab, show no player or name and report loaded at
            // once, so IsLoaded turns true without waiting.
            m_WidgetUser1 = WidgetPvpLeagueTournamentUser.Create(m_UsersGrid.gameObject, m_OtherSmallPrefab);
            m_WidgetUser2 = WidgetPvpLeagueTournamentUser.Create(m_UsersGrid.gameObject, m_OtherSmallPrefab);
            m_WidgetUser1.SetEmptyUser(false);
            m_WidgetUser2.SetEmptyUser(false);

            for (int i = 0; i < matchCount; i++)
            {
                m_WidgetUser1.AddEmptyScore();
                m_WidgetUser2.AddEmptyScore();
            }

            // Gridの高さをWidgetの高さに変更し、Repositionする
            m_UsersGrid.cellHeight = m_WidgetUser1.GetComponent<UIWidget>().height;
            m_UsersGrid.Reposition();
        }
    }
}
