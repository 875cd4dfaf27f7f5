/*
 * Confirmation plate for a kadai challenge. Create builds it through the base CreateObj, and Setup
 * runs the base Setup before filling this plate's kadai type sprite, remaining XP label and
 * description label.
 */
using UnityEngine;

/// <summary>
/// match.challenge.explainDialog
/// </summary>
public class WidgetKadaiPlayerChallengeConfirmPlate : WidgetKadaiPlayerBase
{
    public class InitParam : WidgetKadaiPlayerBase.InitParam
    {
        public int index = 0;

        /// <param name="playerKadai">Player kadai.</param>
        public static InitParam Create(KadaiProxy.PlayerKadai playerKadai, int index, GameObject customPrefab = null)
        {
            return new InitParam()
            {
                customPrefab = customPrefab,
                playerKadai = playerKadai,
                index = index
            };
        }
    }

    [SerializeField]
    private GameObject plateObj;

    [SerializeField]
    private UILabel kadaiRemainXpLabel;

    [SerializeField]
    private UILabel kadaiDescriptionLabel;

    [SerializeField]
    private UISprite kadaiTypeSprite;

    /// <summary>
    /// Kept apart from the base class's private field and typed as the derived InitParam.
    /// </summary>
    private InitParam initParam;

    public static WidgetKadaiPlayerChallengeConfirmPlate Create(GameObject parent, InitParam _initParam)
    {
        WidgetKadaiPlayerChallengeConfirmPlate instance = WidgetKadaiPlayerChallengeConfirmPlate.CreateObj<WidgetKadaiPlayerChallengeConfirmPlate>(parent, _initParam);
        instance.Setup(_initParam);
        return instance;
    }

    public void Setup(InitParam _initParam)
    {
        // Base Setup runs first so the shared labels and icons exist before the plate-specific
        // ones.
        base.Setup(_initParam);
        initParam = _initParam;

        int kadaiNeedXP = initParam.playerKadai.configKadaiItemRarity.xpToActivate;
        int kadaiCurrentXP = ChallengeProxy.GetKadaiXpWithPsuedo(initParam.playerKadai);
        // Clamped at 0, so needing 500 with 620 earned shows 0 rather than -120.
        int kadaiRemainXP = kadaiNeedXP - kadaiCurrentXP;
        if (kadaiRemainXP < 0)
        {
            kadaiRemainXP = 0;
        }

        kadaiTypeSprite.spriteName = AbilityTypeSprite.ToSpriteName(initParam.playerKadai.configKadaiItem.category);
        kadaiRemainXpLabel.text = kadaiRemainXP.ToString();
        kadaiDescriptionLabel.text = initParam.playerKadai.configKadaiItem.description;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }
}
