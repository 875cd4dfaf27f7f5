/*
 * Plays one fixed front-light animation and destroys its game object when the state reaches its
 * end. While in the Animation step, Update keeps the animator speed equal to the scene playback
 * speed and checks for completion each frame.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryPlayerItemFrontLight : MonoBehaviour 
    {
        private const string AnimationStateItemFrontLight = "MatchSummary_ItemFrontLight";

        private enum Step
        {
            Init,
            Animation,
            Finish,
        };

        [SerializeField]
        private Animator m_Animator;

        /// <summary>
        /// Stays at Init until PlayAnimation is called, so Update does nothing before then.
        /// </summary>
        private Step m_Step;

        /// <summary>
        /// インスタンス
        /// </summary>
        public static SummaryPlayerItemFrontLight Create(GameObject go)
        {
            var light = go.GetComponent<SummaryPlayerItemFrontLight>();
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
        /// スポットライトの表示
        /// </summary>
        public void PlayAnimation()
        {
            // The step is set before Play so that the next Update begins syncing speed and
            // checking for completion.
            m_Step = Step.Animation;
            ChangeAnimatorSpeed();
            // Restarts the single state on layer 0 from its start.
            m_Animator.Play(AnimationStateItemFrontLight, 0, 0f);
        }

        /// <summary>
        /// Finished means normalizedTime is at least 1 and the named state is the one playing, so a
        /// stale state from just before Play is not mistaken for the end.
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
            // Destroying the object ends both the animation and the polling.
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
        /// Polling happens in the Animation step only; for example, at normalizedTime 1.0 on this
        /// state the object is destroyed.
        /// </summary>
        private void Update()
        {
            switch (m_Step)
            {
                case Step.Init:
                    break;
                case Step.Animation:
                    ChangeAnimatorSpeed();
                    if (IsFinishedAnimation(m_Animator, AnimationStateItemFrontLight))
                        OnFinishedAnimation();
                    break;
                case Step.Finish:
                    break;
            }
        }
    }
}
