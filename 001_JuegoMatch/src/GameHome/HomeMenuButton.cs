/*
 * Holds the serialized parts of one home menu button: badge, labels, "new" icon, two effect
 * objects, a disable overlay and the button's type. HomeMenu reads and toggles these through the
 * getters to show counts, markers and the locked state.
 */
namespace GameHome
{
    using UnityEngine;

    [ExecuteInEditMode]
    public class HomeMenuButton : GameBehaviour
    {
        [SerializeField]
        private Transform m_badge;
        [SerializeField]
        private UILabel m_badgeLabel;
        [SerializeField]
        private UILabel m_buttonLabel;
        [SerializeField]
        private Transform m_newIcon;
        [SerializeField]
        private Transform m_buttonEffect;
        [SerializeField]
        private Transform m_buttonEffect2;
        [SerializeField]
        private Transform m_disable;
        [SerializeField]
        private HomeMenu.Buttons m_buttonType;

        public Transform GetBadge()
        {
            return this.m_badge;
        }

        public UILabel GetBadgeLabel()
        {
            return this.m_badgeLabel;
        }

        /// <summary>
        /// The default false returns the primary effect, and true returns the secondary one.
        /// </summary>
        public Transform GetButtonEffect(bool isSecondary = false)
        {
            return (!isSecondary ? this.m_buttonEffect : this.m_buttonEffect2);
        }

        public UILabel GetButtonLabel()
        {
            return this.m_buttonLabel;
        }

        public HomeMenu.Buttons GetButtonType()
        {
            return this.m_buttonType;
        }

        public Transform GetDisable()
        {
            return this.m_disable;
        }

        public Transform GetNewIcon()
        {
            return this.m_newIcon;
        }

        /// <summary>
        /// A missing effect is skipped, so a button that leaves one or both effect slots unassigned
        /// can still be toggled without errors.
        /// </summary>
        public void SetButtonEffectActive(bool isActive, bool isSecondary = false)
        {
            Transform effect = this.GetButtonEffect(isSecondary);
            if (effect != null)
            {
                effect.gameObject.SetActive(isActive);
            }
        }
    }
}
