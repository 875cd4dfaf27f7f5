/*
 * Shows the first-win reward window after a match. Init stores the first-win reward from the
 * end-of-match DTO and disables the component. HasRewards reports whether there is anything to
 * display. Show raises the menu collision mask and builds a RewardList under the top UI camera.
 * Pressing its button lowers the mask, destroys the list and fires the callback given to Show.
 * Show reads the reward's lists directly, so callers check HasRewards first.
 */
namespace MatchResult
{
    using System;
    using FOX3api;
    using Menu;
    using UnityEngine;
    using Torravan;

    public class MatchResultSpecialRewards : MonoBehaviour
    {
        private PlayersAndItemsReward m_FirstWinReward;

        private RewardList specialRewardList;

        private Action m_OnCompleteCallback;

        public void Init(EndComMatchOutDto dto)
        {
            // Disabling the component stops Unity from calling Update on it.
            this.enabled = false;
            this.m_FirstWinReward = dto.firstWinReward;
        }

        /// <summary>
        /// This always returns true, because Init finishes synchronously.
        /// </summary>
        public bool IsFinishedInit()
        {
            return true;
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// Returns true only when the reward exists and either its items or its configPlayerIds
        /// list is non-empty. A null list counts as empty.
        /// </summary>
        public bool HasRewards()
        {
            return this.m_FirstWinReward != null &&
                   ((this.m_FirstWinReward.items != null && 0 < this.m_FirstWinReward.items.Count)
                    || (this.m_FirstWinReward.configPlayerIds != null && 0 < this.m_FirstWinReward.configPlayerIds.Count));
        }

        public void Show(Action callback)
        {
            this.m_OnCompleteCallback = callback;
            SingletonMono<MenuCollisionMask>.instance.On();
            var titleKey = "MatchResult.FirstWin.Window.Title";
            var subtitleKey = "Navigator.FirstWinReward.Text";
            // Adventure matches swap in their own title and subtitle keys. All other match types
            // use the MatchResult keys.
            if (SingletonMono<MatchProxy>.instance.matchType == MatchProxy.MatchTypes.Adventure)
            {
                titleKey = "Adventure.FirstWin.Window.Title";
                subtitleKey = "Adventure.FirstWinReward.Text";
            }

            var prefab = BundleResource.Load<GameObject>("Init/AnimationData/MatchResultStatus/RewardGetAnime.prefab");
            var rewardList = NGUITools.AddChild(SingletonMono<UIManager>.instance.topCamera.gameObject, prefab);
            this.specialRewardList = rewardList.AddComponent<RewardList>();
            this.specialRewardList.Init(SingletonMono<LocalizationProxy>.instance.GetKey(titleKey), SingletonMono<LocalizationProxy>.instance.GetKey(subtitleKey), this.m_FirstWinReward.items, this.m_FirstWinReward.configPlayerIds);
            // The button on the list's ButtonObject is the only path to
            // OnSpecialRewardButtonPressed and the completion callback.
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.specialRewardList.ButtonObject, this.OnSpecialRewardButtonPressed, null);
        }

        private void OnSpecialRewardButtonPressed(object param)
        {
            SingletonMono<MenuCollisionMask>.instance.Off();
            // The null check keeps a second press from destroying the list twice. OnComplete still
            // runs on every press.
            if (this.specialRewardList != null)
            {
                Destroy(this.specialRewardList.gameObject);
                this.specialRewardList = null;
            }

            this.OnComplete();
        }

        private void OnComplete()
        {
            if (this.m_OnCompleteCallback != null)
            {
                this.m_OnCompleteCallback();
            }
        }
    }
}
