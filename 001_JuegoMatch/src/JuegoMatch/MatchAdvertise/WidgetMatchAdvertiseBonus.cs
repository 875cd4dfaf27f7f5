/*
 * One animated bonus badge on the pre-match screen. Create adds it as an NGUI child built from a
 * prefab, and Init shifts its panel depth, shows the user or opponent plate, and fills the
 * contents for tactic, club or group kadai bonuses. Each Next call plays the next of four Animator
 * states: appear, move, move after reparenting, and exit after reparenting. Update polls the
 * Animator until the playing state completes and then runs any completion callback. The last step
 * deactivates the badge when its exit animation ends.
 */
using System;
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchAdvertise
{
    /// <summary>
    /// マッチ広告 : ボーナスアバター(1種類分)
    /// </summary>
    public class WidgetMatchAdvertiseBonus : MonoBehaviour
    {
        // -----------------------------------------------------------------------------------------
        // Nested.
        // -----------------------------------------------------------------------------------------

        private enum Step
        {
            Init,
            Animation,
            Finish,
        }

        // -----------------------------------------------------------------------------------------
        // Constant.
        // -----------------------------------------------------------------------------------------

        private const string AppearanceStateName = "MatchAdvertiseBonusAppearance";

        private const string MoveStateName = "MatchAdvertiseBonusMove";

        private const string MoveToExitStateName = "MatchAdvertiseBonusMoveToExit";

        // -----------------------------------------------------------------------------------------
        // Field.
        // -----------------------------------------------------------------------------------------

        private int m_StepIndex = 0;

        [SerializeField]
        private UIPanel m_Panel;

        [SerializeField]
        private Transform m_Contents;

        [SerializeField]
        private Animator m_Animator;

        [SerializeField]
        private UISprite m_UserPlate;

        [SerializeField]
        private UISprite m_OpponentPlate;

        [SerializeField]
        private UILabel m_BonusName;

        [SerializeField]
        private Transform m_BonusTypeIconTactic;

        [SerializeField]
        private UITexture m_BonusTypeIconClub;

        [SerializeField]
        private Transform m_BonusTypeIconKadai;

        [SerializeField]
        private UISprite m_ParameterIcon;

        [SerializeField]
        private UILabel m_BonusValue;

        /// <summary>
        /// Update checks this against the Animator's current state, so a finished earlier state is
        /// not mistaken for the new one.
        /// </summary>
        private string m_PlayingStateName;

        /// <summary>
        /// Set by each PlayAnimation and replaced by the next one. If Next is called before an
        /// animation finishes, that animation's callback is dropped.
        /// </summary>
        private Action m_CompleteCallback;

        private Step m_Step;

        // -----------------------------------------------------------------------------------------
        // Public.
        // -----------------------------------------------------------------------------------------

        /// <summary>
        /// マッチ広告ボーナスを作成する。
        /// </summary>
        /// <param name="parent">parent</param>
        /// <param name="prefab">widget match advertise bonsus prefab</param>
        /// <param name="side">team side</param>
        /// <param name="bonus">bonuse</param>
        /// <param name="adjustDepth">adjust depth</param>
        /// <returns>match advertise.</returns>
        public static WidgetMatchAdvertiseBonus Create(GameObject parent, GameObject prefab, MatchDef.TeamSide side, MatchAdvertiseBonus bonus, int adjustDepth)
        {
            // NGUITools.AddChild instantiates the prefab under parent. Init runs immediately, so
            // the badge is configured before its first Update.
            GameObject gameObj = NGUITools.AddChild(parent, prefab);
            WidgetMatchAdvertiseBonus ui = gameObj.GetComponent<WidgetMatchAdvertiseBonus>();
            ui.Init(side, bonus, adjustDepth);
            return ui;
        }

        private void Init(MatchDef.TeamSide side, MatchAdvertiseBonus bonus, int adjustDepth)
        {
            // Starting at 0 makes the first Next call play the appearance state.
            m_StepIndex = 0;
            AdjustDepth(adjustDepth);
            bool isPlayer = side == MatchDef.TeamSide.Player;
            // Exactly one plate is visible, chosen by side.
            m_UserPlate.gameObject.SetActive(isPlayer);
            m_OpponentPlate.gameObject.SetActive(!isPlayer);
            switch (bonus.BonusType)
            {
                case MatchAdvertiseBonusTypes.Tactic:
                    // Each as-cast relies on BonusType matching the bonus's concrete class; if
                    // they do not match, the cast yields null.
                    var tacticBonus = bonus as MatchAdvertiseTacticBonus;
                    SetTactic(tacticBonus.Tactic, tacticBonus.PlayerPrimaryParameter, tacticBonus.BonusTextValue);
                    break;
                case MatchAdvertiseBonusTypes.Club:
                    var clubBonus = bonus as MatchAdvertiseClubBonus;
                    SetClub(clubBonus.ClubId, clubBonus.PlayersCount);
                    break;
                case MatchAdvertiseBonusTypes.ClubLimited:
                    break;
                case MatchAdvertiseBonusTypes.World:
                    break;
                case MatchAdvertiseBonusTypes.WorldLimited:
                    break;
                case MatchAdvertiseBonusTypes.GroupKadai:
                    var groupKadaiBonus = bonus as MatchAdvertiseGroupKadaiBonus;
                    SetGroupKadai(groupKadaiBonus.KadaiItem, groupKadaiBonus.PlayerPrimaryParameter, groupKadaiBonus.PlayerParameterValueType, groupKadaiBonus.BonusTextValue);
                    break;
            }
            // Contents starts hidden once it has been filled.
            m_Contents.gameObject.SetActive(false);
        }

        public void Next()
        {
            // The index advances on every call, even past 3. No case matches there, so further
            // calls play nothing.
            switch (m_StepIndex)
            {
                case 0:
                    // 出現。
                    PlayAnimation(AppearanceStateName);
                    break;
                case 1:
                    // 移動。
                    PlayAnimation(MoveStateName);
                    break;
                case 2:
                    // 移動
                    ChangeParent();
                    PlayAnimation(MoveStateName);
                    break;
                case 3:
                    // 退場。
                    ChangeParent();
                    // Only the exit step passes a callback, and the badge deactivates itself when
                    // that state completes.
                    PlayAnimation(MoveToExitStateName, delegate
                    {
                        gameObject.SetActive(false);
                    });
                    break;
            }
            ++m_StepIndex;
        }

        private void ChangeParent()
        {
            // The target is a sibling of the current parent under the same grandparent, at index
            // m_StepIndex - 1: step 2 moves the badge to child 1 and step 3 to child 2. The local
            // named transform hides the component property, hence base.transform.
            var transform = base.transform.parent.parent.GetChild(m_StepIndex - 1);
            base.transform.SetParent(transform);
            // Tells NGUI that the hierarchy under the new parent changed, so widgets moved there
            // refresh their parent references.
            NGUITools.MarkParentAsChanged(transform.gameObject);
        }

        private void PlayAnimation(string stateName, Action completeCallback = null)
        {
            m_CompleteCallback = completeCallback;
            m_Step = Step.Animation;
            m_PlayingStateName = stateName;
            // Play restarts stateName on layer 0 from normalized time 0, so replaying the same
            // Move state starts over rather than continuing.
            m_Animator.Play(stateName, 0, 0.0f);
        }

        // -----------------------------------------------------------------------------------------
        // MonoBehaviour.
        // -----------------------------------------------------------------------------------------

        void Reset()
        {
            // Editor-only wiring from fixed child names (Contents, Plate/UserPlate,
            // BonusTypeIcon/Tactic and so on); renaming those children breaks it.
            var trans = transform;
            m_Panel = GetComponent<UIPanel>();
            m_Animator = GetComponent<Animator>();
            m_Contents = trans.FindChild("Contents");
            var plate = m_Contents.FindChild("Plate");
            m_UserPlate = plate.FindChild("UserPlate").GetComponent<UISprite>();
            m_OpponentPlate = plate.FindChild("OpponentPlate").GetComponent<UISprite>();
            var bonusTypeIcon = m_Contents.FindChild("BonusTypeIcon");
            m_BonusTypeIconTactic = bonusTypeIcon.FindChild("Tactic");
            m_BonusTypeIconClub = bonusTypeIcon.FindChild("Club").GetComponent<UITexture>();
            m_BonusTypeIconKadai = bonusTypeIcon.FindChild("Kadai");
            m_BonusName = m_Contents.FindChild("BonusName").GetComponent<UILabel>();
            m_ParameterIcon = m_Contents.FindChild("ParameterIcon").GetComponent<UISprite>();
            m_BonusValue = m_Contents.FindChild("BonusValue").GetComponent<UILabel>();
        }

        private void AdjustDepth(int adjustDepth)
        {
            // Adds the offset to the prefab's own panel depth rather than setting an absolute
            // depth.
            m_Panel.depth += adjustDepth;
        }

        private void ChangeActiveBonus(MatchAdvertiseBonusTypes bonusType)
        {
            // At most one type icon is active. For any type other than these three, all of them
            // are hidden.
            m_BonusTypeIconTactic.gameObject.SetActive(bonusType == MatchAdvertiseBonusTypes.Tactic);
            m_BonusTypeIconClub.gameObject.SetActive(bonusType == MatchAdvertiseBonusTypes.Club);
            m_BonusTypeIconKadai.gameObject.SetActive(bonusType == MatchAdvertiseBonusTypes.GroupKadai);
        }

        private string ToBonusValue(FOX3api.ConfigPlayerParameterValueType valueType, float bonusValue)
        {
            // Example: a PERCENT value of 10 gives "+10%", and a flat 3 gives "+3".
            string sign = 0 <= bonusValue ? "+" : "-";
            string parcent = valueType == FOX3api.ConfigPlayerParameterValueType.PERCENT ? "%" : string.Empty;
            return sign + bonusValue.ToString() + parcent;
        }

        private void SetTactic(FOX3api.ConfigTactic tactic, FOX3api.ConfigPlayerPrimaryParameter configPlayerPrimaryParameter, float bonusValue)
        {
            ChangeActiveBonus(MatchAdvertiseBonusTypes.Tactic);
            var prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonTeamTypeIcon.prefab");
            var gameObj = NGUITools.AddChild(m_BonusTypeIconTactic.gameObject, prefab);
            var icon = gameObj.GetComponent<WidgetCommonTeamTypeIcon>();
            icon.Setup(tactic, false);
            // Places the team type icon one depth above the user plate so it draws over the plate.
            icon.AdjustDepth(m_UserPlate.depth + 1);
            // The localization key is built from the tactic's enum name, so renaming a tactic
            // value changes which key is looked up.
            m_BonusName.text = SingletonMono<LocalizationProxy>.instance.GetKey("MatchAdvertise.Style." + tactic.ToString());
            m_ParameterIcon.spriteName = AbilityTypeSprite.ToSpriteName(configPlayerPrimaryParameter);
            m_BonusValue.text = SingletonMono<LocalizationProxy>.instance.GetKey("MatchAdvertise.Bonus", bonusValue.ToString());
        }

        private void SetClub(int clubId, int playersCount)
        {
            ChangeActiveBonus(MatchAdvertiseBonusTypes.Club);
            int textureSizeType = 0;
            // Loads the big club texture for clubId at size type 0.
            m_BonusTypeIconClub.mainTexture = SingletonMono<PlayerItemTextureLoader>.instance.GetBigPlayerClubTexture(clubId, textureSizeType);
            m_BonusName.text = SingletonMono<LocalizationProxy>.instance.GetKey("MatchBonusList.ClubBonus");
            m_BonusTypeIconTactic.gameObject.SetActive(false);
            // Club bonuses have no parameter, so the parameter icon is hidden. The value shows the
            // player count instead: 3 players gives "x3" followed by the localized people suffix.
            m_ParameterIcon.gameObject.SetActive(false);
            m_BonusValue.text = "x" + playersCount.ToString() + SingletonMono<LocalizationProxy>.instance.GetKey("Common.Number.People");
        }

        private void SetGroupKadai(FOX3api.ConfigKadaiItem kadaiItem, FOX3api.ConfigPlayerPrimaryParameter primaryParameter, FOX3api.ConfigPlayerParameterValueType valueType, float bonusValue)
        {
            ChangeActiveBonus(MatchAdvertiseBonusTypes.GroupKadai);
            // Creates the kadai icon inside the kadai slot that ChangeActiveBonus has just
            // enabled.
            KadaiItem.Create(m_BonusTypeIconKadai.gameObject, kadaiItem.id);
            m_BonusName.text = kadaiItem.name;
            m_BonusValue.text = ToBonusValue(valueType, bonusValue);
            m_ParameterIcon.spriteName = AbilityTypeSprite.ToSpriteName(primaryParameter);
        }

        // -----------------------------------------------------------------------------------------
        // MonoBehaviour.
        // -----------------------------------------------------------------------------------------

        void Update()
        {
            switch (m_Step)
            {
                case Step.Init:
                    break;
                case Step.Animation:
                    // Unity runs Update only while the badge is active. The step moves to Finish
                    // before OnFinished, so the callback fires at most once per PlayAnimation.
                    if (IsFinishedAnimation(m_Animator, m_PlayingStateName))
                    {
                        m_Step = Step.Finish;
                        OnFinished();
                    }
                    break;
                case Step.Finish:
                    break;
            }
        }

        private void OnFinished()
        {
            if (m_CompleteCallback != null)
            {
                m_CompleteCallback();
            }
        }

        private bool IsFinishedAnimation(Animator animator, string stateName)
        {
            var state = animator.GetCurrentAnimatorStateInfo(0);
            // A normalizedTime of at least 1 means the state has played through once. The name
            // check stops a layer still reporting the previous state from counting as finished.
            return 1.0f <= state.normalizedTime && state.IsName(stateName);
        }
    }
}
