/*
 * Plays AbilityResultEffect cards one after another from a list of PlayerRewardData, driven by a
 * small state machine in Update. Create attaches the manager to a game object and loads the card
 * prefab. PlayAnimation(list, callback) then moves the state from Init to Delay. After FirstDelay
 * the first card is created, and each card stays up for TotalDuration or until a press, which
 * replaces it with the next card. When the list runs out the callback fires and the manager's own
 * game object is destroyed. The last card goes with it, because every card is created as a child
 * of that object.
 */
namespace MatchResult
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Torravan;

    public class AbilityResultEffectManager : MonoBehaviour
    {
        /// <summary>
        /// Init idles until the public PlayAnimation is called. Delay waits once before the first
        /// card. Animation cycles through the cards, and Finish ends the sequence.
        /// </summary>
        private enum Step
        {
            Init,
            Delay,
            Animation,
            Finish,
        }

        private const float FirstDelay = 0.5f;

        private const float TotalDuration = 1.5f;

        private float m_FirstDelayTimer;

        private float m_TotalDurationTimer;

        private GameObject m_AbilityResultEffectsPrefab;

        private AbilityResultEffect m_Effect;

        private List<PlayerRewardData> m_Kadais;

        /// <summary>
        /// This is the index of the next entry to show. It is post-incremented on each creation, so
        /// it sits one past the visible card.
        /// </summary>
        private int m_CurrentEffectIndex;

        private Action m_CompleteCallback;

        private Step m_Step;

        public static AbilityResultEffectManager Create(GameObject go)
        {
            var res = go.AddComponent<AbilityResultEffectManager>();
            res.Init();
            return res;
        }

        private void Init()
        {
            this.m_AbilityResultEffectsPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResultFormation/AbilityResultEffect.prefab");
        }

        /// <summary>
        /// The Delay step reads the first entry without checking the count, so the list is expected
        /// to hold at least one entry.
        /// </summary>
        public void PlayAnimation(List<PlayerRewardData> kadais, Action completeCallback)
        {
            this.m_Kadais = kadais;
            this.m_CompleteCallback = completeCallback;
            this.m_CurrentEffectIndex = 0;
            this.m_Step = Step.Delay;
        }

        /// <summary>
        /// Resetting the timer here gives every card the full TotalDuration, including a card
        /// reached early by a press.
        /// </summary>
        private void PlayAnimation(int index)
        {
            this.m_TotalDurationTimer = 0f;
            var data = this.m_Kadais[index];
            this.m_Effect = AbilityResultEffect.Create(this.gameObject, this.m_AbilityResultEffectsPrefab, data.PlayerInvId, data.KadaiId, data.KadaiProgressType);
        }

        private void StopAnimation()
        {
            this.m_Effect.Stop();
        }

        /// <summary>
        /// Returns false once every entry has been shown, and leaves the current card on screen.
        /// Otherwise it destroys the current card and creates the next one. Example with two
        /// entries: Delay shows entry 0 and sets the index to 1. Later this call sees 2 &lt;= 1 is
        /// false and shows entry 1, setting the index to 2. The next call sees 2 &lt;= 2 and
        /// returns false.
        /// </summary>
        private bool PlayNextAnimation()
        {
            if (this.m_Kadais.Count <= this.m_CurrentEffectIndex)
            {
                return false;
            }

            if (this.m_Effect != null)
            {
                this.StopAnimation();
            }

            this.PlayAnimation(this.m_CurrentEffectIndex++);
            return true;
        }

        private void Update()
        {
            switch (this.m_Step)
            {
                case Step.Init:
                    break;

                case Step.Delay:
                    this.m_FirstDelayTimer += Time.deltaTime;
                    // The comparison is strict, so the first card appears on the first frame where
                    // the summed frame times exceed 0.5 seconds.
                    if (FirstDelay < this.m_FirstDelayTimer)
                    {
                        this.PlayAnimation(this.m_CurrentEffectIndex++);
                        this.m_Step = Step.Animation;
                    }

                    break;

                case Step.Animation:
                    // Returning here skips the timer update for that frame. The newly created card
                    // starts from a zeroed timer.
                    if (this.m_Effect != null
                    && Input.GetMouseButtonDown(0))
                    {
                        // クリックした場合即次のアニメーションを再生させる
                        if (!this.PlayNextAnimation())
                        {
                            this.m_Step = Step.Finish;
                        }

                        return;
                    }

                    this.m_TotalDurationTimer += Time.deltaTime;
                    if (TotalDuration < this.m_TotalDurationTimer)
                    {
                        if (!this.PlayNextAnimation())
                        {
                            this.m_Step = Step.Finish;
                        }
                    }

                    break;

                // Destroy takes effect at the end of the frame, so Finish runs OnFinished only
                // once.
                case Step.Finish:
                    this.OnFinished();
                    break;
            }
        }

        /// <summary>
        /// The callback runs before the destroy request, so it can still reach this object.
        /// </summary>
        private void OnFinished()
        {
            if (this.m_CompleteCallback != null)
            {
                this.m_CompleteCallback();
            }

            Destroy(this.gameObject);
        }
    }
}
