/*
 * Plays either a parameter-up or a parameter-down animation, chosen by the sign of a value, then
 * destroys its game object when the state ends. While in the Animation step, Update keeps the
 * animator speed matched to the scene playback speed and polls for the end.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryPlayerItemGroupUpDownEffect : MonoBehaviour 
    {
        /// <summary>
        /// Animator state names; PlayUpDownAnimation chooses between them.
        /// </summary>
        private const string UpAnimation = "ParameterUpAmine";
        private const string DownAnimation = "ParameterDownAmine";

        private enum Step
        {
            Init,
            Animation,
            Finish,
        };

        [SerializeField]
        private Animator m_Animator;

        /// <summary>
        /// Remembers which of the two states was started, so the finish check looks for that one.
        /// </summary>
        private string m_PlayingStateName;
        private Step m_Step;

        /// <summary>
        /// インスタンス
        /// </summary>
        public static SummaryPlayerItemGroupUpDownEffect Create(GameObject go)
        {
            var light = go.GetComponent<SummaryPlayerItemGroupUpDownEffect>();
            light.Init();
            return light;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
        }

        private void Reset()
        {
            var trans = transform;
            m_Animator = trans.GetComponent<Animator>();
        }

        /// <summary>
        /// Zero counts as up: 0 and 5 play up, and -3 plays down.
        /// </summary>
        public void PlayUpDownAnimation(int parameter)
        {
            if (0 <= parameter) 
                PlayUpAnimation();
            else 
                PlayDownAnimation();
        }

        public void PlayUpAnimation()
        {
            PlayAnimation(UpAnimation);
        }

        public void PlayDownAnimation()
        {
            PlayAnimation(DownAnimation);
        }

        /// <summary>
        /// The step is set before Play so that Update begins syncing speed and checking for
        /// completion.
        /// </summary>
        private void PlayAnimation(string stateName)
        {
            m_Step = Step.Animation;
            m_PlayingStateName = stateName;
            ChangeAnimatorSpeed();
            // Restarts the state on layer 0 from its start.
            m_Animator.Play(stateName, 0, 0f);
        }

        /// <summary>
        /// Done when normalizedTime is at least 1 and the chosen state is current.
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
            // After removal SummaryPlayer's cached reference reads as null, so the next
            // ShowGroupTargetKadai builds a new effect.
            Destroy(gameObject);
        }

        /// <summary>
        /// アニメの再生速度を変更
        /// </summary>
        private void ChangeAnimatorSpeed()
        {
            var spd = SingletonMono<JuegoSceneManager>.instance.speedPlayback;
            m_Animator.speed = spd;
        }

        /// <summary>
        /// Only the Animation step syncs speed and checks for the end; Init and Finish do nothing.
        /// </summary>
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
