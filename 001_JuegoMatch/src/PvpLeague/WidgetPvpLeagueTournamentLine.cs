/*
 * Draws the bracket connector for two pairs: static lines sized from the pair spacing, and an
 * overlay of copies that grow along x from zero to full length to show winners advancing.
 * SetPairHeight must run before SetLine, because SetLine copies widths and positions from the
 * static lines and reads the span stored in m_PlayerHeightLine.width. Animated drawing runs
 * through iTween in three timed stages: the branch lines, then the half-height connectors, then
 * the winner line.
 */
using UnityEngine;

namespace PvpLeague
{
    public class WidgetPvpLeagueTournamentLine : MonoBehaviour
    {
        /// <summary>
        /// Seconds per tween stage; the delays in SetLine step by 1, so each stage starts as the
        /// previous one finishes.
        /// </summary>
        private const float Duration = 1.0f;

        /// <summary>
        /// BothWin lights the top and bottom branches together; each single case lights only one of
        /// them.
        /// </summary>
        public enum LineTypes
        {
            User1Win,
            User2Win,
            BothWin,
        }


        [SerializeField, Header("ユーザ間のライン")]
        private UISprite m_PlayerTopLine;

        [SerializeField]
        private UISprite m_PlayerHeightLine;

        [SerializeField]
        private UISprite m_PlayerBottomLine;

        [SerializeField]
        private UISprite m_WinnerLine;


        [SerializeField, Header("アニメーション用")]
        private Transform m_AnimationLines;

        [SerializeField]
        private UISprite m_PlayerTopAnimationLine;
        
        [SerializeField]
        private UISprite m_PlayerTopHeightAnimationLine;

        [SerializeField]
        private UISprite m_PlayerBottomHeightAnimationLine;

        [SerializeField]
        private UISprite m_PlayerBottomAnimationLine;

        [SerializeField]
        private UISprite m_WinnerAnimationLine;


        /// <summary>
        /// インスタンス生成
        /// </summary>
        public static WidgetPvpLeagueTournamentLine Create(GameObject parent, GameObject prefab)
        {
            // Instantiates the prefab under parent through NGUI, then hides the animation overlay
            // via Init so only the static lines show until SetLine.
            var gameObject = NGUITools.AddChild(parent, prefab);

            WidgetPvpLeagueTournamentLine instance = gameObject.GetComponent<WidgetPvpLeagueTournamentLine>();
            instance.Init();

            return instance;
        }

        private void Init()
        {
            m_AnimationLines.gameObject.SetActive(false);
        }


        /// <summary>
        /// インスペクタ拡張処理
        /// </summary>
        private void Reset()
        {
            var t = this.transform;
            var lines = t.FindChild("Lines");
            m_PlayerTopLine = lines.FindChild("PlayerTopLine").GetComponent<UISprite>();
            m_PlayerHeightLine = lines.FindChild("PlayerHeightLine").GetComponent<UISprite>();
            m_PlayerBottomLine = lines.FindChild("PlayerBottomLine").GetComponent<UISprite>();
            m_WinnerLine = lines.FindChild("WinnerLine").GetComponent<UISprite>();

            var animationLines = t.FindChild("AnimationLines");
            m_AnimationLines = animationLines;

            /*
             * -アニメーション-
             *  *--------*
             *  |
             *  *--------*
             *  |
             *  *--------* ****
             * 上の線用から見たY軸(高さ)はPlayerTopと同値、その逆はPlayerBottomと同値
             * 横の長さ(Width)は枝分かれしたらPlayerTopと同値、合流したらPlayerBottomと同値
             */
            m_PlayerTopAnimationLine = animationLines.FindChild("PlayerTopLine").GetComponent<UISprite>();
            m_PlayerTopHeightAnimationLine = animationLines.FindChild("PlayerTopHeightLine").GetComponent<UISprite>();
            m_PlayerBottomHeightAnimationLine = animationLines.FindChild("PlayerBottomHeightLine").GetComponent<UISprite>();
            m_PlayerBottomAnimationLine = animationLines.FindChild("PlayerBottomLine").GetComponent<UISprite>();
            m_WinnerAnimationLine = animationLines.FindChild("WinnerLine").GetComponent<UISprite>();
        }


        /// <summary>
        /// 高さをセット
        /// </summary>
        public void SetPairHeight(int height)
        {
            // The height line's own height is its thickness, and half of it offsets the top and
            // bottom lines on x. Example: height 200, thickness 4 and line width 100 put the top
            // line at (-98, 100) and the bottom line at (-98, -100). The value 200 is then stored
            // as the height line's width, which SetLine reads as the vertical span.
            var playerTopPositionY = m_PlayerHeightLine.height / 2.0f;

            var h = height / 2.0f;
            m_PlayerTopLine.transform.localPosition = new Vector3(-m_PlayerTopLine.width + playerTopPositionY, +h);
            m_PlayerBottomLine.transform.localPosition = new Vector3(-m_PlayerBottomLine.width + playerTopPositionY, -h);
            m_PlayerHeightLine.width = height;
        }


        /// <summary>
        /// 勝者のラインを表示
        /// </summary>
        public void SetLine(LineTypes type, bool animated)
        {
            // Example: User1Win gives isUser1Win true and isUser2Win false, so only the top branch
            // and its connector become active; the overlay root is shown in every case.
            bool isUser1Win = (type == LineTypes.User1Win || type == LineTypes.BothWin);
            bool isUser2Win = (type == LineTypes.User2Win || type == LineTypes.BothWin);

            m_PlayerTopAnimationLine.gameObject.SetActive(isUser1Win);
            m_PlayerBottomAnimationLine.gameObject.SetActive(isUser2Win);
            m_PlayerTopHeightAnimationLine.gameObject.SetActive(isUser1Win);
            m_PlayerBottomHeightAnimationLine.gameObject.SetActive(isUser2Win);
            m_AnimationLines.gameObject.SetActive(true);

            var halfWinnerLineHeight = m_WinnerAnimationLine.height / 2.0f;
            var halfHeight = m_PlayerHeightLine.width / 2.0f;
            var halfPositionY = halfHeight - halfWinnerLineHeight;

            if (isUser1Win == true)
            {
                m_PlayerTopAnimationLine.width = m_PlayerTopLine.width;
                m_PlayerTopAnimationLine.transform.localPosition = m_PlayerTopLine.transform.localPosition;
                // An x scale of 0 collapses the copy so it can grow to full length; every active
                // overlay line is reset this way on each call.
                m_PlayerTopAnimationLine.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);

                m_PlayerTopHeightAnimationLine.width = (int)(m_PlayerHeightLine.width / 2.0f);
                m_PlayerTopHeightAnimationLine.transform.localPosition = new Vector3(0, halfPositionY, 0);
                m_PlayerTopHeightAnimationLine.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
            }

            if (isUser2Win == true)
            {
                m_PlayerBottomAnimationLine.width = m_PlayerBottomLine.width;
                m_PlayerBottomAnimationLine.transform.localPosition = m_PlayerBottomLine.transform.localPosition;
                m_PlayerBottomAnimationLine.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);

                m_PlayerBottomHeightAnimationLine.width = (int)(m_PlayerHeightLine.width / 2.0f);
                m_PlayerBottomHeightAnimationLine.transform.localPosition = new Vector3(0, -halfPositionY, 0);
                m_PlayerBottomHeightAnimationLine.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
            }

            // Only the width is copied here; the winner overlay keeps its prefab position.
            m_WinnerAnimationLine.width = m_WinnerLine.width;
            m_WinnerAnimationLine.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);


            if (animated == true)
            {
                // Both branches start at 0 s, both connectors at 1 s and the winner line at 2 s,
                // so with Duration 1 the whole sequence takes 3 s.
                float delay = 0;

                if (isUser1Win == true)
                {
                    ScaleTo(m_PlayerTopAnimationLine.gameObject, delay);
                }
                if (isUser2Win == true)
                {
                    ScaleTo(m_PlayerBottomAnimationLine.gameObject, delay);
                }
                delay += 1;

                if (isUser1Win == true)
                {
                    ScaleTo(m_PlayerTopHeightAnimationLine.gameObject, delay);
                }
                if (isUser2Win == true)
                {
                    ScaleTo(m_PlayerBottomHeightAnimationLine.gameObject, delay);
                }
                delay += 1;

                ScaleTo(m_WinnerAnimationLine.gameObject, delay);
            }
            else
            {
                // Without animation the active copies jump straight to full scale; the inactive
                // ones stay hidden.
                if (isUser1Win == true)
                {
                    m_PlayerTopAnimationLine.transform.localScale = Vector3.one;
                    m_PlayerTopHeightAnimationLine.transform.localScale = Vector3.one;
                }
                if (isUser2Win == true)
                {
                    m_PlayerBottomHeightAnimationLine.transform.localScale = Vector3.one;
                    m_PlayerBottomAnimationLine.transform.localScale = Vector3.one;
                }

                m_WinnerAnimationLine.transform.localScale = Vector3.one;
            }
        }


        /// <summary>
        /// Tweens the target's local scale from its current value, which SetLine set to x 0, up to
        /// one at a linear rate.
        /// </summary>
        private void ScaleTo(GameObject target, float delay)
        {
            iTween.ScaleTo(target,
                           iTween.Hash("scale", Vector3.one,
                                       "time", Duration,
                                       "delay", delay,
                                       "easetype", iTween.EaseType.linear));
        }
    }
}
