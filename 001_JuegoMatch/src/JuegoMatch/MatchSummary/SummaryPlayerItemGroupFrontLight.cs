/*
 * Runs a group front light that opens and later closes, with user or opponent animations picked by
 * team side. After an open finishes the object stays in place; after a close finishes it destroys
 * itself. Update keeps the animator speed matched to the scene playback speed and checks each
 * frame whether the current state has ended.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryPlayerItemGroupFrontLight : MonoBehaviour 
    {
        /// <summary>
        /// State names for the four combinations of side and direction.
        /// </summary>
        private const string UserOpenAnimation = "MatchGroupFrontLight_User_Open";
        private const string UserCloseAnimation = "MatchGroupFrontLight_User_Close";
        private const string OpponentOpenAnimation = "MatchGroupFrontLight_Opponent_Open";
        private const string OpponentCloseAnimation = "MatchGroupFrontLight_Opponent_Close";

        private enum Step
        {
            Init,
            Animation,
            Finish,
        };

        [SerializeField]
        private Animator m_Animator;

        private MatchDef.TeamSide m_Side;
        private string m_PlayingStateName;
        /// <summary>
        /// Tells OnFinishedAnimation whether the state that just ended was a close, which removes
        /// the object, or an open, which keeps it.
        /// </summary>
        private bool m_WillClose;
        private Step m_Step;

        /// <summary>
        /// インスタンス
        /// </summary>
        public static SummaryPlayerItemGroupFrontLight Create(GameObject go, MatchDef.TeamSide side)
        {
            var light = go.GetComponent<SummaryPlayerItemGroupFrontLight>();
            light.Init(side);
            return light;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init(MatchDef.TeamSide side)
        {
            m_Side = side;
        }

        private void Reset()
        {
            var trans = transform;
            m_Animator = trans.GetComponent<Animator>();
        }

        /// <summary>
        /// Clearing the flag lets a light that was closing be reopened without destroying itself.
        /// </summary>
        public void PlayOpen()
        {
            m_WillClose = false;
            var state = (m_Side == MatchDef.TeamSide.Player ? UserOpenAnimation : OpponentOpenAnimation);
            PlayAnimation(state);
        }

        /// <summary>
        /// Once this close state ends, the object is removed; CloseGroupFrontLight in SummaryPlayer
        /// relies on that.
        /// </summary>
        public void PlayClose()
        {
            m_WillClose = true;
            var state = (m_Side == MatchDef.TeamSide.Player ? UserCloseAnimation : OpponentCloseAnimation);
            PlayAnimation(state);
        }

        private void PlayAnimation(string stateName)
        {
            // The step stays at Animation after the state ends, so polling goes on for reused
            // lights.
            m_Step = Step.Animation;
            m_PlayingStateName = stateName;
            ChangeAnimatorSpeed();
            m_Animator.Play(stateName, 0, 0f);
        }

        /// <summary>
        /// Both a normalizedTime of 1 or more and a matching state name are needed.
        /// </summary>
        private bool IsFinishedAnimation(Animator animator, string stateName)
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            return (1f <= info.normalizedTime) && info.IsName(stateName);
        }

        /// <summary>
        /// アニメーションの終了イベント
        /// </summary>
        private void OnFinishedAnimation()
        {
            // After an open finishes, this runs every frame and does nothing until PlayClose sets
            // the flag.
            if (m_WillClose)
                GameObjectHelper.SafeDestroy(gameObject);
        }

        /// <summary>
        /// アニメの再生速度を変更
        /// </summary>
        private void ChangeAnimatorSpeed()
        {
            // Read every frame during the Animation step, so changes in playback speed apply to an
            // animation already playing.
            var spd = SingletonMono<JuegoSceneManager>.instance.speedPlayback;
            m_Animator.speed = spd;
        }

        private void Update()
        {
            switch (m_Step)
            {
                case Step.Init:
                    break;
                case Step.Animation:
                    ChangeAnimatorSpeed();
                    if (IsFinishedAnimation(m_Animator, m_PlayingStateName))
                        OnFinishedAnimation();
                    break;
                case Step.Finish:
                    break;
            }
        }
    }
}
