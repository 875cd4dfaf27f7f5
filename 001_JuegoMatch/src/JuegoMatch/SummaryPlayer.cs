using UnityEngine;

#if !NO_NGUI_USE
using Torravan;
using JuegoMatch.MatchSummary;

namespace JuegoMatch
{
    /**
	 * @brief プレイヤー周りリザルト演出用クラス
	 */
    public class SummaryPlayer : SummaryObject
    {
        /**
		 *	@brief		コンストラクタ
		 */
        public SummaryPlayer()
            : base()
        {

        }

        /**
		 *	@brief		プレイヤー演出の生成
		 */
        public static SummaryPlayer Create(GameObject go)
        {
            var summaryPlayer = go.AddComponent<SummaryPlayer>();
            summaryPlayer.Init();
            return summaryPlayer;
        }

        /**
		 *	@brief		初期化
		 */
        void Init()
        {
            base.Init();
        }

		/**
		 *	@brief		ターンデータにある現在のポジションの意味判定
         * @return      ドリブルスティール成功true
		 */
        bool IsDribbleSteal()
        {
            TurnSummary.TurnData data = TurnSummary.instance.currentScenarioTurnData[TurnSummary.instance.currentTurn];

            if (data.ballInfo.isSteal == true
                && data.ballInfo.teamSide == currentPlayerInfo.teamSide
                && data.ballInfo.positionId == currentPlayerInfo.positionId)
            {
            	return true;
			}
			
			return false;
		}

        void OnComplete(object param)
        {
            // 演出終了
			TurnSummary.instance.SetPlayerMoveFinish(currentPlayerInfo.teamSide, currentPlayerInfo.positionId, true);

            // マッチアップシーンではMatchupDataのcallback呼び出し
            if (param.GetType() == typeof(TurnSummary.MatchupData))
            {
                TurnSummary.MatchupData matchupData = (TurnSummary.MatchupData)param;

                if (matchupData != null)
                {
                    TurnSummary.instance.Callback(matchupData);
                }
            }

            // ドリブルスティール成功したプレイヤーがボールを持つので演出終了
            if (IsDribbleSteal() == true)
            {
                TurnSummary.instance.ballTransform.localPosition = transform.localPosition;
                TurnSummary.instance.SetBallMoveFinish(true);
            }
        }

        void OnUpdate(object param)
        {
            // ドリブルスティール成功したプレイヤーがボールを持ち続ける
            if (IsDribbleSteal() == true)
            {
                TurnSummary.TurnData data = TurnSummary.instance.currentScenarioTurnData[TurnSummary.instance.currentTurn];

                // ボール移動されるiTweenコンポーネントを取得
                iTween tween = TurnSummary.instance.ballTransform.GetComponent<iTween>();

                // Tweenが設定の割合まで進んでいたら破棄
                if (tween != null && tween.runningTime >= (tween.time * data.ballInfo.rate))
                {
                    GameObject.Destroy(tween);
                    tween = null;
                }

                // Tween無くなっていたら手動移動
                if (tween == null)
                {
                    var diff = transform.localPosition - TurnSummary.instance.ballTransform.localPosition;

                    //移動速度
                    var speed = 30.0f;

                    var dist = speed * Time.deltaTime;

                    if (diff.magnitude > dist)
                    {   
                        TurnSummary.instance.ballTransform.localPosition += dist * (diff.normalized);
                    }
                    else
                    {
                        TurnSummary.instance.ballTransform.localPosition = transform.localPosition;
                    }

                    var ball = TurnSummary.instance.ballTransform.GetComponent<SummaryBall>();
                    ball.RotateBall(data.ballInfo.dir);
                }
            }
        }

        void OnCompleteMatchup(object param)
        {

        }
    }
}
#endif
