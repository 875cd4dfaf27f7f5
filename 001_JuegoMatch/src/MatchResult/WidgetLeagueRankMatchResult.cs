/*
 * Three Animator wrappers for league match result effects: a bonus effect, a consecutive-win
 * banner and a giant-killing banner. Each plays a named state on layer 0 from time zero, records a
 * Step, and polls in Update until the state's normalized time reaches 1 under the expected name.
 * ConsecutiveWinAnimation and GiantKillingAnimation invoke their callback when either the open or
 * the skip state ends. BonusEffectAnimation invokes its callback right away for BonusType.None and
 * after the Skip state ends; in the Update shown, its open states only move to Finish.
 */
using UnityEngine;
using Torravan;
using FOX3api;

namespace MatchResult
{
    public class BonusEffectAnimation : MonoBehaviour
    {
        /// <summary>
        /// Selects one of three open states. None plays nothing.
        /// </summary>
        public enum BonusType
        {
            None        = 0,
            First       = 1,
            Second      = 2,
            Full        = 3,
        }

        /// <summary>
        /// Each open state belongs to one BonusType. All bonus types share the single Skip state.
        /// </summary>
        private const string FirstBonusAnimation  = "FirstBonus";
        private const string SecondBonusAnimation = "SecondBonus";
        private const string FullBonusAnimation   = "FullBonus";
        private const string SkipAnimation        = "Skip";

        /// <summary>
        /// Only OpenAnimation and SkipAnimation poll the animator. Init and Finish are idle.
        /// </summary>
        private enum Step
        {
            Init,
            OpenAnimation,
            SkipAnimation,
            Finish,
        }


        [SerializeField]
        private Animator m_Animator;


        /// <summary>
        /// Needed because the open state varies with bonus type; the skip branch checks the
        /// constant instead.
        /// </summary>
        private string m_PlayingStateName;
        /// <summary>
        /// Invoked only through OnTriggerEventCallback, which Update reaches only when the skip
        /// state finishes.
        /// </summary>
        private System.Action m_OnTriggerCallback;
        private Step m_Step;


        // Reset to default values.
        private void Reset()
        {
            var accessor = base.transform;
            m_Animator = accessor.GetComponent<Animator>();
        }


        // 通常再生.
        public void PlayAnimation(BonusType bonusType, System.Action triggerCallback)
        {
            // A value outside the enum matches no case, so nothing plays and the callback is not
            // called.
            switch (bonusType)
            {
            case BonusType.None:
                // For None the callback runs synchronously and m_Step is left as it was, so no
                // polling starts.
                if (null != triggerCallback)
                {
                    triggerCallback();
                }
                break;
            case BonusType.First:
                PlayAnimation(m_Animator, FirstBonusAnimation, Step.OpenAnimation, triggerCallback);
                break;
            case BonusType.Second:
                PlayAnimation(m_Animator, SecondBonusAnimation, Step.OpenAnimation, triggerCallback);
                break;
            case BonusType.Full:
                PlayAnimation(m_Animator, FullBonusAnimation, Step.OpenAnimation, triggerCallback);
                break;
            }
        }


        // スキップ再生.
        public void PlaySkipAnimation(System.Action triggerCallback)
        {
            // The skip ignores which bonus was playing and always restarts the shared Skip state,
            // replacing the stored callback.
            PlayAnimation(m_Animator, SkipAnimation, Step.SkipAnimation, triggerCallback);
        }


        // アニメーション再生処理
        private void PlayAnimation(Animator animator, string stateName, Step step, System.Action triggerCallback)
        {
            m_PlayingStateName = stateName;
            m_Step = step;
            m_OnTriggerCallback = triggerCallback;
            // Plays on layer 0 from normalized time 0, restarting even if the state is already
            // current.
            animator.Play(stateName, 0, 0f);
        }


        // アニメーションが終わったか.
        private bool IsFinishedAnimation(Animator animator, string stateName)
        {
            AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
            // normalizedTime counts loops, so 1 or more means one full pass. The name check keeps
            // an earlier state that has already passed 1 from counting.
            return (1f <= currentStateInfo.normalizedTime && currentStateInfo.IsName(stateName));
        }


        // Update.
        private void Update()
        {
            switch (m_Step)
            {
            case Step.Init:
                break;

            case Step.OpenAnimation:
                if (IsFinishedAnimation(m_Animator, m_PlayingStateName))
                {
                    // An open state ends here without calling m_OnTriggerCallback.
                    m_Step = Step.Finish;
                }
                break;

            case Step.SkipAnimation:
                if (IsFinishedAnimation(m_Animator, SkipAnimation))
                {
                    // Step moves to Finish before the callback, so it fires once and may start
                    // another animation.
                    m_Step = Step.Finish;
                    OnTriggerEventCallback();
                }
                break;

            case Step.Finish:
                break;
            }
        }


        // トリガーイベントが発生した.
        private void OnTriggerEventCallback()
        {
            if (null != m_OnTriggerCallback)
            {
                m_OnTriggerCallback();
            }
        }
    }


    /// <summary>
    /// Plays an Open or Skip state and calls the completion callback when either one finishes.
    /// </summary>
    public class ConsecutiveWinAnimation : MonoBehaviour
    {
        private const string OpenAnimation = "Open";
        private const string SkipAnimation = "Skip";

        private enum Step
        {
            Init,
            OpenAnimation,
            SkipAnimation,
            Finish,
        }


        [SerializeField]
        private Animator m_Animator;


        /// <summary>
        /// Replaced on every play request, so starting a skip mid-open drops the open's callback.
        /// </summary>
        private System.Action m_OnCompleteCallback;
        private Step m_Step;


        // Reset to default values.
        private void Reset()
        {
            var accessor = base.transform;
            m_Animator = accessor.GetComponent<Animator>();
        }


        // 通常再生.
        public void PlayAnimation(System.Action callback)
        {
            PlayAnimation(m_Animator, OpenAnimation, Step.OpenAnimation, callback);
        }


        // スキップ再生.
        public void PlaySkipAnimation(System.Action callback)
        {
            PlayAnimation(m_Animator, SkipAnimation, Step.SkipAnimation, callback);
        }


        // アニメーション再生処理
        private void PlayAnimation(Animator animator, string stateName, Step step, System.Action callback)
        {
            // Unlike the other wrappers, no state name is stored, because each step maps to
            // exactly one constant.
            m_Step = step;
            m_OnCompleteCallback = callback;
            animator.Play(stateName, 0, 0f);
        }


        // アニメーションが終わったか.
        private bool IsFinishedAnimation(Animator animator, string stateName)
        {
            AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
            return (1f <= currentStateInfo.normalizedTime && currentStateInfo.IsName(stateName));
        }


        // アニメーションが終わった直後に呼ばれる.
        private void OnFinishAnimation()
        {
            if (null != m_OnCompleteCallback)
            {
                m_OnCompleteCallback();
            }
        }


        // Update.
        private void Update()
        {
            switch (m_Step)
            {
            case Step.Init:
                break;
            case Step.OpenAnimation:
                // Finish is set before the callback so it fires only once per play request.
                if (IsFinishedAnimation(m_Animator, OpenAnimation))
                {
                    m_Step = Step.Finish;
                    OnFinishAnimation();
                }
                break;
            case Step.SkipAnimation:
                if (IsFinishedAnimation(m_Animator, SkipAnimation))
                {
                    m_Step = Step.Finish;
                    OnFinishAnimation();
                }
                break;
            case Step.Finish:
                break;
            }
        }
    }


    /// <summary>
    /// Same step machine and callback rules as ConsecutiveWinAnimation, driven by the Animator on
    /// its own GameObject.
    /// </summary>
    public class GiantKillingAnimation : MonoBehaviour
    {
        private const string OpenAnimation = "Open";
        private const string SkipAnimation = "Skip";

        private enum Step
        {
            Init,
            OpenAnimation,
            SkipAnimation,
            Finish,
        }


        [SerializeField]
        private Animator m_Animator;


        /// <summary>
        /// Replaced on each play request and fired once, when the state that was started ends.
        /// </summary>
        private System.Action m_OnCompleteCallback;
        private Step m_Step;


        // Reset to default values.
        private void Reset()
        {
            var accessor = base.transform;
            m_Animator = accessor.GetComponent<Animator>();
        }


        // 通常再生.
        public void PlayAnimation(System.Action callback)
        {
            PlayAnimation(m_Animator, OpenAnimation, Step.OpenAnimation, callback);
        }


        // スキップ再生.
        public void PlaySkipAnimation(System.Action callback)
        {
            PlayAnimation(m_Animator, SkipAnimation, Step.SkipAnimation, callback);
        }


        // アニメーション再生処理
        private void PlayAnimation(Animator animator, string stateName, Step step, System.Action callback)
        {
            m_Step = step;
            m_OnCompleteCallback = callback;
            animator.Play(stateName, 0, 0f);
        }


        // アニメーションが終わったか.
        private bool IsFinishedAnimation(Animator animator, string stateName)
        {
            AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
            return (1f <= currentStateInfo.normalizedTime && currentStateInfo.IsName(stateName));
        }


        // アニメーションが終わった直後に呼ばれる.
        private void OnFinishAnimation()
        {
            if (null != m_OnCompleteCallback)
            {
                m_OnCompleteCallback();
            }
        }


        // Update.
        private void Update()
        {
            switch (m_Step)
            {
            case Step.Init:
                break;
            case Step.OpenAnimation:
                // Finish is set before the callback so a callback that starts a new animation
                // keeps its own step.
                if (IsFinishedAnimation(m_Animator, OpenAnimation))
                {
                    m_Step = Step.Finish;
                    OnFinishAnimation();
                }
                break;
            case Step.SkipAnimation:
                if (IsFinishedAnimation(m_Animator, SkipAnimation))
                {
                    m_Step = Step.Finish;
                    OnFinishAnimation();
                }
                break;
            case Step.Finish:
                break;
            }
        }
    }
}
