/*
 * Shows the last pair of the bracket, with the two captains' cards below it. Create calls Init,
 * which builds the captains widget, so Create is the only shown path that makes IsLoaded able to
 * become true. SetMatchPhase and SetEmptyPhase each add a pair widget through SetPhase and then
 * fill the captains: with types relative to the local user and, once the scores are in, the
 * winner; or with nothing.
 */
using FOX3api;
using UnityEngine;
using Torravan;

namespace PvpLeague
{
    /// <summary>
    /// 最終戦 トーナメント
    /// </summary>
    public class WidgetPvpLeagueTournamentFinalPhase : MonoBehaviour
    {
        [SerializeField]
        private UIGrid m_PairGrid;
        [SerializeField]
        private Transform m_CaptainsRoot;

        private WidgetPvpLeagueTournamentCaptains m_Captains;

        public bool IsLoaded
        {
            // False until Init has made the captains widget, and then it follows that widget's own
            // loaded flag.
            get { return m_Captains != null && m_Captains.IsLoaded; }
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="prefab">プレハブ</param>
        /// <returns>生成したインスタンス</returns>
        public static WidgetPvpLeagueTournamentFinalPhase Create(
            GameObject parent, GameObject prefab)
        {
            var go = NGUITools.AddChild(parent, prefab);
            var component = go.GetComponent<WidgetPvpLeagueTournamentFinalPhase>();
            component.Init();
            return component;
        }

        private void Init()
        {
            m_Captains = WidgetPvpLeagueTournamentCaptains.Create(m_CaptainsRoot.gameObject);
        }

        /// <summary>
        /// 指定したハンドラを実行
        /// </summary>
        /// <param name="handler">ハンドラ</param>
        private void SetPhase(System.Action<WidgetPvpLeagueTournamentPair> handler)
        {
            // The pair prefab is loaded from the bundle on each call. The new pair is added under
            // the grid and passed to the handler, so the caller decides how to fill it.
            var prefab = BundleResource.Load<GameObject>(
                "Prefabs/SceneUI/ScenePvpLeagueTournament/Tournament/Phase/Pairs/Pair/WidgetPvpLeaguePair.prefab");

            var pair = WidgetPvpLeagueTournamentPair.Create(m_PairGrid.gameObject, prefab);
            handler(pair);
        }

        /// <summary>
        /// 試合済みにする
        /// </summary>
        /// <param name="matching">登録する組み合わせ</param>
        public void SetMatchPhase(PvpTournamentMatchingData matching)
        {
            SetPhase(pair => { pair.SetMatchPair(3, matching); });

            // キャプテン
            var user1 = SingletonMono<PvpLeagueProxy>.instance.GetTournamentUserDetail(matching.clientId1);
            var user2 = SingletonMono<PvpLeagueProxy>.instance.GetTournamentUserDetail(matching.clientId2);

            // Both captains default to Other. They become User and Opponent only when the local
            // clientId matches one side. For example, a match on clientId2 makes user1 the
            // Opponent and user2 the User.
            var user1Type = PvpLeagueUserTypes.Other;
            var user2Type = PvpLeagueUserTypes.Other;
            var userClientId = SingletonMono<GameWork>.instance.FoxUser.clientId;
            if (matching.clientId1 == userClientId)
            {
                user1Type = PvpLeagueUserTypes.User;
                user2Type = PvpLeagueUserTypes.Opponent;
            }
            else if (matching.clientId2 == userClientId)
            {
                user1Type = PvpLeagueUserTypes.Opponent;
                user2Type = PvpLeagueUserTypes.User;
            }

            // user1 and user2 are dereferenced here without a null check, so
            // GetTournamentUserDetail must return a detail for both client IDs.
            m_Captains.SetUser1(user1Type, user1.captain);
            m_Captains.SetUser2(user2Type, user2.captain);

            // 負けを表示
            var scores = matching.scores;
            // The winner mask is set only when the scores list has exactly three entries. With any
            // other count, or null, neither captain is marked.
            if (scores != null && scores.Count == 3)
            {
                var user1Win = PvpLeagueProxy.IsUser1Win(matching);
                m_Captains.SetWinner(user1Win);
            }
        }

        /// <summary>
        /// 空のままにする
        /// </summary>
        public void SetEmptyPhase()
        {
            SetPhase(pair =>
            {
                pair.SetEmptyPair(3);
            });
            m_Captains.SetEmpty();
        }
    }
}
