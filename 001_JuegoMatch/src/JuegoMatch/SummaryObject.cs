using System.Collections.Generic;
using UnityEngine;

#if !NO_NGUI_USE
using Torravan;
using JuegoMatch.MatchSummary;

namespace JuegoMatch
{
    /**
	 * @brief プレイヤー・Matchup演出基底クラス
	 */
    public class SummaryObject : MonoBehaviour
    {
        // 現在自分が表示しているポジションのプレイヤー情報
        public TurnSummary.PlayerInfo currentPlayerInfo = null;

        // リザルトシナリオ番号
        public int currentScenario;
        // ターン番号
        public int currentTurn;

		// プレイヤー情報リスト
        public List<TurnSummary.PlayerInfo> playerInfoList = new List<TurnSummary.PlayerInfo>();

        /**
		 *	@brief		プレイヤー演出の生成
		 */
        public static SummaryObject Create(GameObject go)
        {
            var summarySummaryObject = go.AddComponent<SummaryObject>();
            summarySummaryObject.Init();
            return summarySummaryObject;
        }

        /**
		 *	@brief		初期化
		 */
        protected void Init()
        {
            UpdateScenarioTurn();
        }

        /**
		 *	@brief		更新処理
		 */
        void Update()
        {
            UpdateScenarioTurn();
        }

        /**
		 *	@brief		プレイヤー情報の更新
		 */
		public void SetCurrentPlayerInfo(TurnSummary.PlayerInfo playerInfo)
		{
            currentPlayerInfo = playerInfo;
		}

        /**
		 *	@brief		シナリオ番号・ターン数の更新
		 */
        public void UpdateScenarioTurn()
        {
            currentScenario = TurnSummary.instance.currentScenario;
			currentTurn = TurnSummary.instance.currentTurn;
        }
    }
}
#endif
