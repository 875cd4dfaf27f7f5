/*
 * Plays one of three Animator states (Open, Change or Skip) from its start on layer 0 and polls in
 * Update until that state has completed one pass. Each Play call overwrites the current Step and
 * the stored callback, so only the most recent request is tracked. When Change or Skip completes,
 * Update moves to Finish and invokes the stored callback once. When Open completes, Update only
 * moves to Finish and does not invoke the callback.
 */
using UnityEngine;
using System;

namespace MatchResult
{
    public class MainAnimation : MonoBehaviour
    {
        #region 定数
        private const string OpenAnimationName = "Open";
        private const string ChangeAnimationName = "Change";
        private const string SkipAnimationName = "Skip";
        #endregion

        #region MonoBehaviourメッセージ
        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so the serialized
        /// Animator is taken from the same GameObject.
        /// </summary>
        private void Reset()
        {
            var t = transform;
            m_Animator = t.GetComponent<Animator>();
        }
        #endregion

        #region 変数
        [SerializeField]
        private Animator m_Animator;

        private Action m_OnTriggerCallback;
        /// <summary>
        /// Tells Update which state it is waiting on; Init and Finish do nothing.
        /// </summary>
        private Step m_Step = Step.Init;
        #endregion

        #region パブリックメソッド
        public void PlayAnimation(Action triggerCallback) {
            PlayAnimation(m_Animator, OpenAnimationName, Step.OpenAnimation, triggerCallback);
        }

        public void PlayChangeAnimation(Action triggerCallback)
        {
            PlayAnimation(m_Animator, ChangeAnimationName, Step.ChangeAnimation, triggerCallback);
        }

        public void PlaySkipAnimation(Action triggerCallback)
        {
            PlayAnimation(m_Animator, SkipAnimationName, Step.SkipAnimation, triggerCallback);
        }
        /// <summary>
        /// Play with layer 0 and normalized time 0 always restarts the state from the beginning.
        /// Replacing the step and callback here drops any callback still pending from an earlier
        /// call.
        /// </summary>
        private void PlayAnimation(Animator animator, string stateName, Step step, Action triggerCallback)
        {
            m_Step = step;
            m_OnTriggerCallback = triggerCallback;
            animator.Play(stateName, 0, 0);
        }
        /// <summary>
        /// normalizedTime reaches 1.0 at the end of the first pass. The IsName check means a
        /// different state that is still current, or that has already ended, is not reported as
        /// this state's completion.
        /// </summary>
        private bool IsFinishedAnimation(Animator animator, string stateName)
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
			return info.normalizedTime >= 1.0f && info.IsName(stateName);
		}
        #endregion

        #region プライベートメソッド
        private void Update()
        {
            switch (m_Step)
            {
                case Step.Init:
            		break;
				case Step.OpenAnimation:
                    // Completing Open only changes the step; no callback is invoked here.
                    if (IsFinishedAnimation(m_Animator, OpenAnimationName))
                    {
                        m_Step = Step.Finish;
                    }
                    break;
                case Step.ChangeAnimation:
                    if (IsFinishedAnimation(m_Animator, ChangeAnimationName))
                    {
                        // The step is set to Finish before the callback runs. If the callback
                        // starts another animation, the new step it sets is therefore not
                        // overwritten.
                        m_Step = Step.Finish;
                        OnTriggerEventCallback();
                    }
                    break;
                case Step.SkipAnimation:
                    if (IsFinishedAnimation(m_Animator, SkipAnimationName))
                    {
                        m_Step = Step.Finish;
                        OnTriggerEventCallback();
                    }
                    break;
                case Step.Finish:
            		break;
            }

        }

        private void OnTriggerEventCallback()
        {
            if (m_OnTriggerCallback != null)
            {
                m_OnTriggerCallback();
            }
        }

        private void OnFinishEventCallback()
        {

        }
        #endregion


		#region enum
        /// <summary>
        /// Init before any play, one value per playable state, and Finish once the awaited state
        /// has completed.
        /// </summary>
        private enum Step
        {
            Init,
            OpenAnimation,
            ChangeAnimation,
            SkipAnimation,
            Finish,
        }
        #endregion
    }
}
