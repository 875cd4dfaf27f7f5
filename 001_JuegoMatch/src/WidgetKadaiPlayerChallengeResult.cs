/*
 * Result plate of a kadai challenge. Setup runs the base Setup, hides both markers and puts the
 * kadai name on the unique or order plate according to isSkill. It also fills the category,
 * description and the player's name, level, max level and rarity from PlayerProxy lookups, then
 * offsets child depths. With isDispMaster the plate stays in Wait until StartMaster shows the
 * matching marker and plays its Animator's Entry state. Update then counts down MasterEndTime or
 * MissEndTime, after which IsEnd returns true; without isDispMaster the plate is End from the
 * start.
 */
using UnityEngine;
using Torravan;
using FOX3api;

/// <summary>
/// マスチャレ結果wdgiet
/// </summary>
public class WidgetKadaiPlayerChallengeResult : WidgetKadaiPlayerBase
{
    private enum Mode
    {
        Wait,
        PlayMaster,
        End,
    };

    public class InitParam : WidgetKadaiPlayerBase.InitParam
    {
        public int ofsDepth;
        public bool isDispMaster;
        public bool isMaster;

        /// <param name="playerKadai">Player kadai.</param>
        public static InitParam Create(KadaiProxy.PlayerKadai playerKadai, bool isDispMaster = false, bool isMaster = false, int ofsDepth = 0, bool checkAchievedByXP = false, GameObject customPrefab = null)
        {
            return new InitParam()
            {
                customPrefab = customPrefab,
                playerKadai = playerKadai,
                ofsDepth = ofsDepth,
                isDispMaster = isDispMaster,
                isMaster = isMaster,
                checkAchievedByXP = checkAchievedByXP
            };
        }
    }

    private const float EFFECT1_MASTER_SEC = 0.5f;
    private const float EFFECT2_MASTER_SEC = 0.3f;

    public GameObject masterObj;
    public GameObject missObj;

    public GameObject kadaiNamePlateOrder;
    public UILabel kadaiNameLabelOrder;
    public GameObject kadaiNamePlateUnique;
    public UILabel kadaiNameLabelUnique;
    public UILabel kadaiAbilityNumLabel;
    public UILabel kadaiDescriptionLabel;
    public UILabel kadaiDescriptionSubLabel;


    public UILabel playerNameLabel;
    public UILabel playerLevelNumLabel;
    public UILabel playerLevelMaxLabel;
    public UILabel playerRarityLabel;

    /// <summary>
    /// Seconds that Update counts down after StartMaster before End. As public fields they are
    /// serialized, so the prefab can change them.
    /// </summary>
    public float MasterEndTime = 1.5f;
    public float MissEndTime = 2.0f;

    private Mode mode;
    private float resultEffectCounter;
    private InitParam initParam;
    private Animator masterAnim;

    public static WidgetKadaiPlayerChallengeResult Create(GameObject parent, InitParam _initParam)
    {
        WidgetKadaiPlayerChallengeResult instance = WidgetKadaiPlayerChallengeResult.CreateObj<WidgetKadaiPlayerChallengeResult>(parent, _initParam);
        instance.Setup(_initParam);
        return instance;
    }

    public void Setup(InitParam _initParam)
    {
        base.Setup(_initParam);
        initParam = _initParam;

        // Both markers start hidden; StartMaster reveals one of them later.
        masterObj.SetActive(false);
        missObj.SetActive(false);

        // マスター表示なら
        if (initParam.isDispMaster)
        {
            mode = Mode.Wait;
        }
        else
        {
            mode = Mode.End;
        }

        // かだい
        if(initParam.playerKadai.isSkill)
        {
            kadaiNamePlateUnique.SetActive(true);
            kadaiNameLabelUnique.text = initParam.playerKadai.configKadaiItem.name;
            kadaiNamePlateOrder.SetActive(false);
        }
        else
        {
            kadaiNamePlateOrder.SetActive(true);
            kadaiNameLabelOrder.text = initParam.playerKadai.configKadaiItem.name;
            kadaiNamePlateUnique.SetActive(false);
        }
        
        kadaiAbilityNumLabel.text = initParam.playerKadai.configKadaiItem.category;
        kadaiDescriptionLabel.text = initParam.playerKadai.configKadaiItem.description;
        // The sub description label is always hidden by Setup.
        kadaiDescriptionSubLabel.gameObject.SetActive(false);

        // 選手
        ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(initParam.playerKadai.player.id);
        playerNameLabel.text = configPlayer.name;
        playerLevelNumLabel.text = initParam.playerKadai.player.level.ToString();
        ConfigRarity configRarity =  SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(initParam.playerKadai.player.rarity);
        playerLevelMaxLabel.text = configRarity.maxLevel.ToString();
        playerRarityLabel.text = initParam.playerKadai.player.rarity.ToString();

        // 深度値
        UIWidget[] widgets = base.GetComponentsInChildren<UIWidget>();
        foreach(UIWidget widget in widgets)
        {
            widget.depth += initParam.ofsDepth;
        }
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        switch (mode)
        {
        case Mode.Wait:
            break;

        case Mode.PlayMaster:
            // For example, MasterEndTime 1.5 at 60 fps counts down over about 90 frames; the
            // counter is clamped to 0 when End is set.
            resultEffectCounter -= Time.deltaTime;
            if (resultEffectCounter <= 0.0f)
            {
                resultEffectCounter = 0.0f;
                mode = Mode.End;
            }
            break;

        case Mode.End:
            break;
        }
    }

    public bool IsEnd()
    {
        if(mode == Mode.End)
        {
            return true;
        }

        return false;
    }

    public void StartMaster()
    {
        // Ignores calls unless the plate is in Wait, so it runs at most once and never when
        // isDispMaster was false.
        if(mode != Mode.Wait)
        {
            return;
        }

        // マスター
        if (initParam.isMaster)
        {
            masterObj.SetActive(true);
            // masterAnim holds the Animator of whichever marker is shown, the miss marker
            // included.
            masterAnim = masterObj.GetComponent<Animator>();
			missObj.SetActive(false);

			resultEffectCounter = MasterEndTime;
		}
        else
        {
            masterObj.SetActive(false);
            missObj.SetActive(true);
	        masterAnim = missObj.GetComponent<Animator>();
            
            resultEffectCounter = MissEndTime;
        }

        // Restarts the Entry state on layer 0 from normalized time 0.
        masterAnim.Play("Entry", 0, 0.0f);
        mode = Mode.PlayMaster;
    }
}
