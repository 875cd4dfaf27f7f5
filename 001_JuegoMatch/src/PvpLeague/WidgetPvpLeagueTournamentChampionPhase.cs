/*
 * Shows the final champion slot of the bracket: one large user widget and a trophy. SetMatchPhase
 * picks who appears, and which prefab is used, from the current phase and the final matching, as
 * seen by the local user. SetEmptyPhase shows an empty user instead. Both paths go through
 * SetCompletedWinUser, which creates the user widget and then always adds a trophy board with id 1
 * and its effects turned on.
 */
using FOX3api;
using UnityEngine;
using Torravan;

namespace PvpLeague
{
    /// <summary>
    /// 優勝時のトーナメント
    /// </summary>
    public class WidgetPvpLeagueTournamentChampionPhase : MonoBehaviour
    {
        [SerializeField]
        [Header("トロフィー")]
        private Transform m_TrophyParent;
        [SerializeField]
        private GameObject m_TrophyPrefab;

        [Header("ユーザ")]
        [SerializeField]
        private Transform m_UserParent;
        [SerializeField]
        private GameObject m_UserBigPrefab;
        [SerializeField]
        private GameObject m_OpponentBigPrefab;
        [SerializeField]
        private GameObject m_OtherBigPrefab;

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="prefab">プレハブ</param>
        /// <returns>生成したインスタンス</returns>
        public static WidgetPvpLeagueTournamentChampionPhase Create(
            GameObject parent, GameObject prefab)
        {
            var go = NGUITools.AddChild(parent, prefab);
            var component = go.GetComponent<WidgetPvpLeagueTournamentChampionPhase>();
            component.Init();
            return component;
        }

        private void Init()
        {
        }

        /// <summary>
        /// 試合済みにする
        /// </summary>
        /// <param name="currentPhase">現在のフェーズ</param>
        /// <param name="matching">登録する組み合わせ</param>
        public void SetMatchPhase(TournamentPhase currentPhase, PvpTournamentMatchingData matching)
        {
            // デフォルトは敵
            var prefab = m_OtherBigPrefab;
            // userId and prefab are changed only by the two phase branches below. In any other
            // phase, userId stays null and the Other prefab is used.
            string userId = null;

            // 優勝
            if (currentPhase == TournamentPhase.Completed_Tournament)
            {
                // When the tournament is completed, the winner of the final is shown with the user
                // prefab.
                userId = PvpLeagueProxy.FindWinUserId(matching);
                prefab = m_UserBigPrefab;
            }
            // 負け
            else if (currentPhase == TournamentPhase.Tournament_LossLeage)
            {
                // On a loss, the local user's clientId is compared with both sides. If the user
                // played in this match, the other side is shown as the opponent. For example, with
                // clientId1 equal to the user, clientId2 is shown.
                var userClientId = SingletonMono<GameWork>.instance.FoxUser.clientId;
                if (matching.clientId1 == userClientId)
                {
                    userId = matching.clientId2;
                    prefab = m_OpponentBigPrefab;
                }
                else if (matching.clientId2 == userClientId)
                {
                    userId = matching.clientId1;
                    prefab = m_OpponentBigPrefab;
                }
                // 勝者側
                else
                {
                    // The user is not in this match, so the winner is shown as an ordinary other
                    // user.
                    userId = PvpLeagueProxy.FindWinUserId(matching);
                    prefab = m_OtherBigPrefab;
                }
            }

            var user = SingletonMono<PvpLeagueProxy>.instance.GetTournamentUserDetail(userId);

            SetCompletedWinUser(user, prefab);
        }

        /// <summary>
        /// 空のままにする
        /// </summary>
        public void SetEmptyPhase()
        {
            SetCompletedWinUser(null, m_OtherBigPrefab);
        }

        /// <summary>
        /// プレイヤーを設定
        /// </summary>
        /// <param name="user">ユーザ</param>
        /// <param name="prefab">プレハブ</param>
        private void SetCompletedWinUser(LightUser user, GameObject prefab)
        {
            // A new widget is added under m_UserParent on every call, so calling SetMatchPhase
            // twice stacks two widgets.
            var widget = WidgetPvpLeagueTournamentUser.Create(m_UserParent.gameObject, prefab);

            if (user == null)
            {
                widget.SetEmptyUser();
            }
            else
            {
                var foxUser = SingletonMono<GameWork>.instance.FoxUser;
                // The local user is shown from the FoxUser overload and everyone else as Other. In
                // the completed case, this means the prefab is the user prefab but the data may
                // still be another player's.
                var isMine = foxUser.clientId == user.clientId;
                if (isMine)
                {
                    widget.SetUser(foxUser);
                }
                else
                {
                    widget.SetUser(PvpLeagueUserTypes.Other, user);
                }
            }

            // トロフィーを設定
            SetTrophy(1);
        }

        /// <summary>
        /// トロフィーボードを設定
        /// </summary>
        /// <param name="id">トロフィーボードのID</param>
        private void SetTrophy(int id)
        {
            // The trophy is also added on each call, in the same way as the user widget.
            var widget = WidgetPvpLeagueTrophy.Create(
                m_TrophyParent.gameObject, m_TrophyPrefab);
            widget.SetImage(id);
            widget.SetEffectsEnabled(true);
        }
    }
}
