using UnityEngine;

#if !NO_NGUI_USE
using Torravan;
using JuegoMatch.MatchSummary;

namespace JuegoMatch
{
    /**
	 * @brief ボール周りリザルト演出用クラス
	 */
    public class SummaryBall : SummaryObject
    {
        Transform ball = null;
        /**
		 *	@brief		コンストラクタ
		 */
        public SummaryBall()
            : base()
        {

        }

        /**
		 *	@brief		ボール演出の生成
		 */
        public static SummaryBall Create(GameObject go)
        {
            var summaryBall = go.AddComponent<SummaryBall>();
            summaryBall.Init();
            return summaryBall;
        }

        /**
		 *	@brief		初期化
		 */
        void Init()
        {
            base.Init();
        }

        void OnComplete(object param)
        {
            TurnSummary.instance.SetBallMoveFinish(true);
        }

        public void RotateBall(Vector3 dir)
        {
            if (ball == null)
            {
                if (SingletonMono<SummaryBallManager>.instance != null)
                {
                    ball = SingletonMono<SummaryBallManager>.instance.ActualModel;
                }
                if (ball == null)
                {
                    return;
                }
            }

            //ボールの大きさは横幅のみ取得
            Transform t = ball;
            var size = 0.11f * t.lossyScale.x * 4f;

            //Quateの回転(Rateは2回は転がって見えるので、2回転分の回転角度に直す。)
            /*
             * ボールの移動量 Ball.move < Ball.sizeの場合は半回転以下
             * ボールの移動量 Ball.move == Ball.sizeの場合は半回転
             * ボールの移動量 Ball.move > Ball.sizeの場合は半回転以上であり
             * どれも判断を考える場合重たいので、
             * 1回転する移動距離を考える。
             */ 
            //ボールの移動量はベクトルを取得
            var moveSize = dir.magnitude;

            var rotateAngle = moveSize / size * Mathf.Rad2Deg;

            //タップの強さなどを考慮して、回転するモーションの長さを長さを調節
            var motionSpeed = rotateAngle / SingletonMono<TurnSummary>.instance.turnTime * SingletonMono<JuegoSceneManager>.instance.speedPlayback;

            var normDir = dir.normalized;

            //回転する場合はｙは固定でよい。
            var axis = new Vector3(normDir.z, 0, -normDir.x);

            var q = Quaternion.AngleAxis(motionSpeed * Time.deltaTime, axis);

            t.rotation = q * t.rotation;
        }

        void OnUpdate(object param)
        {
            RotateBall((Vector3)param);
        }

        void OnCompleteMatchup(object param)
        {
            TurnSummary.instance.SetBallMoveFinish(true);
        }
    }
}
#endif
