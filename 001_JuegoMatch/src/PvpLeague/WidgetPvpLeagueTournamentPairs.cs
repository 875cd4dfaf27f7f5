/*
 * Builds one bracket block of exactly two match pairs stacked in a grid, plus one connector line
 * widget between them. SetMatchPairs or SetEmptyPairs must be called before SetLines, because
 * SetLines uses the line widget and the finished flag that those calls set. IsLoaded reports
 * whether every created pair has loaded its player cards.
 */
using Torravan;
using FOX3api;
using UnityEngine;
using System.Collections.Generic;

namespace PvpLeague
{
    public class WidgetPvpLeagueTournamentPairs : MonoBehaviour
    {
        [SerializeField]
        private UIGrid m_PairGrid;

        [SerializeField]
        private Transform m_LineParent;
        [SerializeField]
        private GameObject m_LinePrefab;


        /// <summary>
        /// Created by SetPairs; null until one of the setters has run.
        /// </summary>
        private WidgetPvpLeagueTournamentLine m_Line;

        /// <summary>
        /// 試合が全て終わっているか
        /// </summary>
        private bool m_IsFinishedMatch;



        private List<WidgetPvpLeagueTournamentPair> m_Pairs = new List<WidgetPvpLeagueTournamentPair>();


        /// <summary>
        /// 全ペアのPlayerItemが読み込み終わっているか
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                // With no pairs yet the loop never runs and the block reports loaded.
                for (int i = 0, imax = m_Pairs.Count; i < imax; i++)
                {
                    if (m_Pairs[i].IsLoaded == false)
                    {
                        return false;
                    }
                }

                return true;
            }
        }


        /// <summary>
        /// インスタンス生成
        /// </summary>
        public static WidgetPvpLeagueTournamentPairs Create(GameObject parent, GameObject prefab)
        {
            var gameObject = NGUITools.AddChild(parent, prefab);

            WidgetPvpLeagueTournamentPairs instance = gameObject.GetComponent<WidgetPvpLeagueTournamentPairs>();
            instance.Init();

            return instance;
        }

        private void Init()
        {
        }


        private void SetPairs(TournamentPhase phase, int cellHeight, System.Action<int, WidgetPvpLeagueTournamentPair> handler)
        {
            // ペアプレハブ
            var prefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/ScenePvpLeagueTournament/Tournament/Phase/Pairs/Pair/WidgetPvpLeaguePair.prefab");

            // ペアの数分処理
            for (int i = 0; i < 2; i++)
            {
                // ペアインスタンス生成
                var pair = WidgetPvpLeagueTournamentPair.Create(this.m_PairGrid.gameObject, prefab);
                // The handler configures the pair by index 0 or 1 before it is recorded; the grid
                // is laid out only after both pairs exist.
                handler(i, pair);
                m_Pairs.Add(pair);
            }

            // Gridの高さを設定し、Repositionする
            m_PairGrid.cellHeight = cellHeight;
            m_PairGrid.Reposition();


            // ラインのセット
            m_Line = WidgetPvpLeagueTournamentLine.Create(m_LineParent.gameObject, m_LinePrefab);
            // The line's vertical span is set to the grid cell height, matching the pair spacing.
            m_Line.SetPairHeight(cellHeight);
        }


        public void SetMatchPairs(TournamentPhase phase, List<PvpTournamentMatchingData> pairsMatchings, int cellHeight)
        {
            this.SetPairs(phase, cellHeight, (index, pair) =>
            {
                // pairsMatchings needs at least two entries, one per pair index.
                var pairsMatching = pairsMatchings[index];
                pair.SetMatchPair(3, pairsMatching);
            });


            // 試合が全て終わっているかを見て、ラインの色を変更
            var scores = pairsMatchings[0].scores;
            // Only the first pair's matching is checked: the block counts as finished when it has
            // exactly three scores.
            m_IsFinishedMatch = (scores != null && scores.Count == 3);
        }

        public void SetEmptyPairs(TournamentPhase phase, int cellHeight)
        {
            // The finished flag is not touched here, so on a fresh instance SetLines draws
            // nothing.
            this.SetPairs(phase, cellHeight, (index, pair) =>
            {
                pair.SetEmptyPair(3);
            });
        }


        /// <summary>
        /// 線の描画(試合が全て終了している場合の色)
        /// </summary>
        public void SetLines(bool animated)
        {
            // Nothing is drawn until the matches are finished; until then the line widget keeps
            // only its static lines.
            if (m_IsFinishedMatch == true)
            {
                for (int i = 0, imax = m_Pairs.Count; i < imax; i++)
                {
                    m_Line.SetLine(WidgetPvpLeagueTournamentLine.LineTypes.BothWin, animated);
                }
            }
        }
    }
}
