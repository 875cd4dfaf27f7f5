/*
 * Long selectable plate for a player's kadai. Setup runs the base Setup, connects buttonObj to the
 * caller's callback when one is given, and shows the kadai type sprite with either a custom or the
 * config description. When all three ability counts are supplied, they replace the description. As
 * a non-button widget it disables the background collider, lets the player icon take single taps
 * and drags, and turns the kadai icon's parent into a button that opens a kadai detail widget. As
 * a button widget it hides kadaiButtonObj instead.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// cavan.player.challenge.select.plate.long
/// </summary>
public class WidgetKadaiPlayerChallengeSelectLong : WidgetKadaiPlayerBase
{
    public class InitParam : WidgetKadaiPlayerBase.InitParam
    {
        public SimpleButtonBase.buttonCallBack callbackFunc;
        public object callbackParam;
        public int index = 0;

        public string description;
        /// <summary>
        /// -1 means not supplied; any one of the three left at -1 hides the whole ability block.
        /// </summary>
        public int abilityInvokeSuccessCount = -1;
        public int abilityInvokeInvokeCount = -1;
        public int abilityInvokePercentage = -1;
        public bool isButtonWidget = true;

        /// <param name="playerKadai">Player kadai.</param>
        public static InitParam Create(KadaiProxy.PlayerKadai playerKadai, SimpleButtonBase.buttonCallBack callbackFunc, object callbackParam, int index, bool isButtonWidget = true, GameObject customPrefab = null, string description = null
            , int abilityInvokeSuccessCount = -1, int abilityInvokeInvokeCount = -1, int abilityInvokePercentage = -1)
        {
            return new InitParam()
            {
                customPrefab = customPrefab,
                playerKadai = playerKadai,
                callbackFunc = callbackFunc,
                callbackParam = callbackParam,
                index = index,
                description = description,
                isButtonWidget = isButtonWidget,
                abilityInvokeSuccessCount = abilityInvokeSuccessCount,
                abilityInvokeInvokeCount = abilityInvokeInvokeCount,
                abilityInvokePercentage = abilityInvokePercentage
            };
        }
    }

    [SerializeField]
    private GameObject buttonObj;

    [SerializeField]
    private BoxCollider buttonCollider;

    [SerializeField]
    private UILabel kadaiDescriptionLabel;

    /// <summary>
    /// 能力発動の情報たち
    /// </summary>
    [SerializeField]
    private Transform abilityInvoke;

    [SerializeField]
    private UILabel abilityInvokeSuccessCount;

    [SerializeField]
    private UILabel abilityInvokeInvokeCount;

    [SerializeField]
    private UILabel abilityInvokePercentage;

    [SerializeField]
    private UISprite kadaiTypeSprite;

    [SerializeField]
    private GameObject kadaiButtonObj;

    private InitParam initParam;

    public static WidgetKadaiPlayerChallengeSelectLong Create(GameObject parent, InitParam _initParam)
    {
        WidgetKadaiPlayerChallengeSelectLong instance = WidgetKadaiPlayerBase.CreateObj<WidgetKadaiPlayerChallengeSelectLong>(parent, _initParam);
        instance.Setup(_initParam);
        return instance;
    }

    public void Setup(InitParam _initParam)
    {
        base.Setup(_initParam);
        initParam = _initParam;

        // The button is created only when there is a callback, and OnClickButton forwards
        // callbackParam to it.
        if (initParam.callbackFunc != null)
        {
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObj,
                new SimpleButtonBase.buttonCallBack(OnClickButton));
        }

        kadaiTypeSprite.spriteName = AbilityTypeSprite.ToSpriteName(initParam.playerKadai.configKadaiItem.category);

		// A non-null description overrides the config text.
		if (initParam.description == null)
        {
			kadaiDescriptionLabel.text = initParam.playerKadai.configKadaiItem.description;
		}
        else
        {
			kadaiDescriptionLabel.text = initParam.description;
		}

        // For example, counts 7, 10 and 70 show each localized label followed by " : 7" and " :
        // 10", plus "(70%)", with the description label hidden.
        if (initParam.abilityInvokeSuccessCount == -1 || initParam.abilityInvokeInvokeCount == -1 || initParam.abilityInvokePercentage == -1)
        {
            abilityInvoke.gameObject.SetActive(false);            
        }
        else
        {
            kadaiDescriptionLabel.gameObject.SetActive(false);

            abilityInvokeSuccessCount.text = SingletonMono<LocalizationProxy>.instance.GetKey("MatchResult.Ability.SuccessCount") + " : "
                + initParam.abilityInvokeSuccessCount.ToString();
            abilityInvokeInvokeCount.text = SingletonMono<LocalizationProxy>.instance.GetKey("MatchResult.Ability.InvokeCount") + " : "
                + initParam.abilityInvokeInvokeCount.ToString();
            abilityInvokePercentage.text = "(" + initParam.abilityInvokePercentage.ToString() + "%)";
        }

        // This branch uses playerItem and kadaiItem from base Setup, which exist only when the
        // prefab has the PlayerIcon and KadaiIcon holders and the player and kadai are set.
        if(!initParam.isButtonWidget)
        {
            // コライダーが邪魔を始めたら必要だけどない
            // 背景ボタン消すなら
            // 一緒にコライダーもオフる
            buttonCollider.enabled = false;

            // playeritemにもdishKadaiItemにもDragScrollViewつける
            playerItem.SetTapMode(PlayerListWindow.TapMode.SINGLE_TAP);
            playerItem.AddDragScrollView();

            // kadaiItemの親gameObject
            // kadaiItemにcolliderがないので親に突っ込んだが、親の範囲を大きくするとおかしいことになるので、大きさ固定
            SimpleSpriteButton kadaiButton = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(kadaiItem.transform.parent.gameObject,
                new SimpleButtonBase.buttonCallBack(OnKadaiClicked), initParam.playerKadai);
            kadaiButton.button.gameObject.AddComponent<UIDragScrollView>();
        }
        else
        {
            kadaiButtonObj.SetActive(false);
        }
    }

    private void OnClickButton(object param)
    {
        if(initParam.callbackFunc != null)
        {
            initParam.callbackFunc(initParam.callbackParam);
        }
    }

    /// <summary>
    /// Casts the button parameter back to PlayerKadai and opens its detail widget in the current
    /// scene.
    /// </summary>
    private void OnKadaiClicked(object parameter)
    {
        WidgetHeadCoachKadaiDetail.Create(SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), (KadaiProxy.PlayerKadai) parameter);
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
