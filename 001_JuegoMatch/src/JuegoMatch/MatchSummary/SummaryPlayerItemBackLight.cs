/*
 * Plays a one-shot back-light animation chosen by team side and runs a caller-supplied callback
 * when the appearance event fires. The object destroys itself once the animation state finishes.
 * While in the Animation step, Update polls the animator every frame and keeps its speed matched
 * to the scene's playback speed.
 */
using UnityEngine;
using System;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryPlayerItemBackLight : MonoBehaviour 
    {
        /// <summary>
        /// Names of animator states; PlayAnimation picks one based on the team side.
        /// </summary>
        private const string UserAnimation = "KadaiHitEffect_User";
        private const string OpponentAnimation = "KadaiHitEffect_Opponent";

        /// <summary>
        /// Only Animation does any work in Update; the other steps leave the object idle.
        /// </summary>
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
        /// Kept until the appearance event fires; each PlayAnimation call replaces it.
        /// </summary>
        private Action m_AppearancedCallback;
        private Step m_Step;

        /// <summary>
        /// インスタンス
        /// </summary>
        public static SummaryPlayerItemBackLight Create(GameObject go, MatchDef.TeamSide side)
        {
            var light = go.GetComponent<SummaryPlayerItemBackLight>();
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
        /// スポットライトの表示
        /// </summary>
        public void PlayAnimation(Action appearancedCallback)
        {
            m_AppearancedCallback = appearancedCallback;
            // The Player side uses the user state, and every other side uses the opponent state.
            var ani = m_Side == MatchDef.TeamSide.Player ? UserAnimation : OpponentAnimation;
            PlayAnimation(ani);
        }

        private void PlayAnimation(string stateName)
        {
            m_Step = Step.Animation;
            m_PlayingStateName = stateName;
            ChangeAnimatorSpeed();
            // Layer 0 at normalized time 0 restarts the state from its start, even if it is
            // already playing.
            m_Animator.Play(stateName, 0, 0f);
        }

        /// <summary>
        /// The animation counts as finished once normalizedTime reaches 1 while the named state is
        /// current. For example, 0.97 keeps waiting and 1.01 finishes. The name check stops the
        /// previous state's time from counting on the frame Play was called.
        /// </summary>
        private bool IsFinishedAnimation(Animator animator, string stateName)
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            return (1f <= info.normalizedTime) && info.IsName(stateName);
        }

        /// <summary>
        /// 表示イベント
        /// </summary>
        private void OnAppearancedEventTrigger()
        {
            // A null callback is skipped.
            if (m_AppearancedCallback != null)
                m_AppearancedCallback();
        }

        /// <summary>
        /// アニメーションの終了イベント
        /// </summary>
        private void OnFinishedAnimation()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// アニメの再生速度を変更
        /// </summary>
        private void ChangeAnimatorSpeed()
        {
            // Read on every frame of the animation, so a change to the scene's playback speed
            // takes effect partway through.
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
