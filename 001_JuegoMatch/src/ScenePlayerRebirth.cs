/*
 * Runs the rebirth flow for a player: pick a target from the local players, pick one partner
 * sharing its fifaId, confirm in a widget, send the request through the RebirthProxy singleton,
 * then play the result animation. One class holds three screens: target list, partner list and
 * confirmation widget. Which one shows is decided by widgetPlayerRebirth being active and by
 * IsChoosingPartners. The chosen target and partner are held in RebirthProxy, and the list's
 * checks live in static PlayerListWindow members that this scene clears and refills. The server
 * response arrives through the callback registered in InitScene. Once the animation ends, the
 * finish button leads to a potential-rating animation, then achievements, and finally reloads this
 * same scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;
using FOX3api;
using Header;
using Menu;

public class ScenePlayerRebirth : SceneTop<ScenePlayerRebirth>
{
    private WidgetPlayerRebirth widgetPlayerRebirth;
    private PlayerListWindow playerListScript;
    /// <summary>
    /// Cache of the partner checks, copied from PlayerListWindow.playersChecked when Next is
    /// pressed. It is written back into the list when partner selection is reopened or left with
    /// Back, so checks the user changed without confirming are dropped.
    /// </summary>
    private List<FOX3api.Player> localCheckedPlayers = new List<FOX3api.Player>();
    private GameObject ui;
    private WidgetCommonFooter footer;
    private WidgetCommonTitleBar widgetCommonTitleBar;
    /// <summary>
    /// the "patent" prefab for the animation
    /// </summary>
    private GameObject rebirthPrefab;
    /// <summary>
    /// Button that says skip while the animation plays and continues afterwards; it is moved into
    /// the animation object when the animation starts.
    /// </summary>
    private Transform finishBtn;
    /// <summary>
    /// Set when a rebirth is submitted and also blocks the footer Back button. In this class it is
    /// cleared only when the warning dialog is declined; otherwise it stays set until the scene
    /// changes.
    /// </summary>
    private bool isExecuting;
    /// <summary>
    /// Decides whether executing first shows the confirmation dialog; computed on each tap in
    /// partner mode.
    /// </summary>
    private bool hasHighKadai;
    /// <summary>
    /// Cost and success-rate labels that are shown only while a partner is being chosen.
    /// </summary>
    private List<PlayerListWindow.InfoPanelItems> panelItems = new List<PlayerListWindow.InfoPanelItems> { PlayerListWindow.InfoPanelItems.cost, PlayerListWindow.InfoPanelItems.successRate };
    private bool isChoosingPartners;
   
    /// <summary>
    /// All in one flag here whenever the user is selecting the partners
    /// </summary>
    private bool IsChoosingPartners
    {
        // Switches the list between multi-check and single-tap mode. It always hides the Next
        // button, which the partner tap handler shows again once exactly one partner is checked.
        // Because it touches playerListScript and footer, it can only be set after InitScene has
        // created both.
        set
        {
            isChoosingPartners = value;

            playerListScript.tapMode = isChoosingPartners
                                 ? PlayerListWindow.TapMode.CHECKING
                                 : PlayerListWindow.TapMode.SINGLE_TAP;

            if (isChoosingPartners)
            {
                playerListScript.ShowInfoLabels(panelItems, true);
                // Only partner mode needs the same-fifaId disabling rules applied at once; leaving
                // the mode relies on the caller to rebuild the list.
                DisablePlayers();
            }
            else
            {
                playerListScript.ShowInfoLabels(panelItems, false);
            }

            footer.SetNextButtonActive(false);
            CheckTitleLabel();
        }
        get
        {
            return isChoosingPartners;
        }
    }

    private Rebirth rebirthComponent;
    private MenuHeader header;
    /// <summary>
    /// Candidate list built once when the scene opens and reused whenever Back returns to the
    /// target list.
    /// </summary>
    private Player[] rebirthPlayers;
    private AchievementList achievementList;
    /// <summary>
    /// Lets NextScene tell a skip tap apart from a continue tap.
    /// </summary>
    private bool isPlayingAnimation;

    /// <summary>
    /// Map used to show achievements on rebirth
    /// <key>    id of the achivement .
    /// <value>  stage achieved.
    /// </summary>
    private Dictionary<int, int> newStageRecordByAchievementId;

    /// <summary>
    /// Creates the footer, header and skip button, builds the list, then the widget. The list must
    /// come first because SetListOrWidgetActive uses both playerListScript and widgetPlayerRebirth.
    /// </summary>
    protected override void InitScene()
    {
        ui = SceneManager.instance.GetNowSceneUI();
        Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png");

        WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
        footerOptions.backButtonPressed = WidgetButtonPressed;
        footerOptions.nextButtonPressed = NextButtonPressed;
        footerOptions.OffSendDisableOnClickAtNext = true;
        footerOptions.backType = WidgetCommonFooter.BackType.Middle;
        footer = WidgetCommonFooter.Create(ui, footerOptions);
        // Stays hidden until a selection makes Next meaningful.
        footer.SetNextButtonActive(false);        

        header = MenuHeader.ShowInGameObject(ui, false);
        header.SetPointMode(MenuHeader.PointMode.Training);
        // The response to ExecuteLimitbreak comes back here and starts the animation.
        SingletonMono<RebirthProxy>.instance.AddRebirthCallback(RebirthResponseCallback);

        finishBtn = ui.transform.FindChild("finishBtn");
        var btnBg = ui.transform.FindChild("finishBtn/BtnBg14").gameObject.GetComponent<UIEventTrigger>();
        var btnLabel = ui.transform.FindChild("finishBtn/textLayer").GetComponent<UILabel>();
        btnLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Skip");
        btnBg.onRelease.Add(new EventDelegate(NextScene));

        SetLimitbreakPlayersOnList();
        InitLimitbreakWidget();
        SetListOrWidgetActive(true, false, false);
        // Created last, so the title that SetListOrWidgetActive tried to set on the line before
        // was skipped by SetupSceneTitle's null check; the initial text is passed here instead.
        widgetCommonTitleBar = WidgetCommonTitleBar.Create(ui, "Icons_Awake", SingletonMono<LocalizationProxy>.instance.GetKey("Awake.TargetPlayer"));
    }

    /// <summary>
    /// Gets the rebirthable local players that share their fifa Id with at least one other local player.
    /// </summary>
    /// <returns>All the players with the same fifaId (without duplicateds)</returns>
    private Player[] GetSameIdPlayersList()
    {
        // Keeps local players whose growth type allows rebirth, that share a fifaId with another
        // local player, and whose rebirth count is at most MAX_REBIRTH_LEVEL. It makes one full
        // pass over local players per player, and it is also called from DisablePlayers.
        var localPlayers = SingletonMono<PlayerProxy>.instance.GetLocalPlayers();
        var repeatedPlayers = new List<Player>();
        for (int i = 0; i < localPlayers.Length; i++)
        {
            var common = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(localPlayers[i].id);
            var growth = SingletonMono<PlayerProxy>.instance.GetConfigGrowthType(common.growthType);

            if (!growth.rebirthable)
                continue;

            // The lookup also counts the player itself, so more than one match means another local
            // player shares the fifaId. Example: A and B with fifaId 7 get 2 and are kept, while C
            // alone with fifaId 9 gets 1 and is dropped.
            var hasASameFifaId = GetPlayersWithSameFifaIdThanPlayer(localPlayers[i]).Length > 1;
            var maxRebirthsReached = localPlayers[i].rebirths <= SingletonMono<PlayerProxy>.instance.MAX_REBIRTH_LEVEL;

            // Filter players: same fifaId and rebirths not above the max level
            if (hasASameFifaId && maxRebirthsReached)
                repeatedPlayers.Add(localPlayers[i]);
        }

        return repeatedPlayers.ToArray();
    }

    /// <summary>
    /// Able to select the players to be used in the rebirth. This method fills and setups
    /// the whole list and the filter options. infoPanel, logic and events here.
    /// </summary>
    private void SetLimitbreakPlayersOnList()
    {
        this.rebirthPlayers = GetSameIdPlayersList();
        // The static list is filled before the window instance is taken and initialised.
        PlayerListWindow.SetPlayersOnList(rebirthPlayers);

        playerListScript = SingletonMono<PlayerListWindow>.instance;
        ui.transform.Find("PlayerListWindow").gameObject.SetActive(true);
        playerListScript.showAsPopPup = true;
        playerListScript.InitVisuals(SceneManager.instance.GetNowSceneName());

        // With no candidates, the message, pager and filter are set up and no tap callback is
        // installed.
        if (this.rebirthPlayers.Length <= 0)
        {
            SetupNoPlayerItems();
            return;
        }

        playerListScript.tapMode = PlayerListWindow.TapMode.SINGLE_TAP;
        playerListScript.tapActionCallback = PlayerTapAction;
        // Players already at the max rebirth level stay listed but cannot be picked.
        playerListScript.DisablePlayers(SingletonMono<RebirthProxy>.instance.GetPlayersWithMaxRebirth());
        playerListScript.IconSetup = new PlayerItemSpecialIconSetup
        {
            isNew = true,
            isStatusInTeam = true,
            isStatusChallenge = true,
            hasKadai = true,
            boostStatus = PlayerItemEnums.BoostStatus.ENABLED
        };
        playerListScript.ShowInfoLabels(panelItems, false);
        ShowInfoPanelInventory(true);
        // Cost and rate start at zero until a partner is checked.
        playerListScript.SetSuccessRate(0);
        playerListScript.SetTPValue(0, true);
    }

    private void SetupNoPlayerItems()
    {                
        // Empty-list state: shows the message, hides the cost labels and pager, and disables and
        // hides the filter buttons.
        playerListScript.ShowListMessage(SingletonMono<LocalizationProxy>.instance.GetKey("Rebirth.NoPlayersToRebirth"));
        playerListScript.ShowInfoLabels(panelItems, false);
        playerListScript.GetCarouselControl().GetPagerControl().gameObject.SetActive(false);
        playerListScript.GetWidgetCommonFilter().EnableFilterButtons(false);
        playerListScript.GetWidgetCommonFilter().ShowEmpty(false);
    }
    

    /// <summary>
    /// Handles the footer buttons by the name of the pressed GameObject. OnBigItemTapped also calls
    /// it with footer.BackButton to reuse the Back path.
    /// </summary>
    private void WidgetButtonPressed(object param)
    {
        if (isExecuting)
        {
            return;
        }

        switch ((param as GameObject).name)
        {
            case "ButtonBack":
                // Back from the confirmation widget always returns to the target list and drops
                // every check and the cached partner. The list is layout-reset before
                // IsChoosingPartners is cleared, so the setter's title check sees the target-list
                // state.
                if (widgetPlayerRebirth.gameObject.activeSelf)
                {
                    PlayerListWindow.playersChecked.Clear();
                    localCheckedPlayers.Clear();
                    playerListScript.RecreatePlayerList(rebirthPlayers);
                    playerListScript.EnablePlayers();
                    playerListScript.DisablePlayers(SingletonMono<RebirthProxy>.instance.GetPlayersWithMaxRebirth());
                    playerListScript.IconSetup = new PlayerItemSpecialIconSetup
                    {
                        isNew = true,
                        isStatusInTeam = true,
                        isStatusChallenge = true,
                        hasKadai = true,
                        boostStatus = PlayerItemEnums.BoostStatus.ENABLED
                    };
                    SetListOrWidgetActive(true, false, false);
                    this.IsChoosingPartners = false;
                }
                else if (this.IsChoosingPartners)
                {
                    this.SetCachedCheckedPlayersOnList();
                    bool isPlayerSelected = localCheckedPlayers.Count > 0;
                    SingletonMono<RebirthProxy>.instance.SetPartnerPlayer(isPlayerSelected ? localCheckedPlayers[0] : null);
                    SetListOrWidgetActive(false, true, false);
                    footer.SetNextButtonState(isPlayerSelected);
                }
                else
                {
                    // Back from the target list leaves for Home and clears the proxy.
                    GoToPreviousScreen(param);
                    SingletonMono<RebirthProxy>.instance.CleanProxy();
                }
                break;

            case "ButtonOk":
                // Ok needs no handling on this scene.
                break;
        }
    }

    /// <summary>
    /// Sets the cached items (local checked players) as Main List Player Checked items. This is
    /// done as many times as the preview shows the widget. 
    /// </summary>
    private void SetCachedCheckedPlayersOnList()
    {
        // Builds a new array from the cache so the list receives an array instead of the cached
        // List.
        List<FOX3api.Player> items = new List<FOX3api.Player>(localCheckedPlayers);
		FOX3api.Player[] itemsArray = new FOX3api.Player[items.Count];
		int index = 0;
		foreach(Player player in items)
		{
			itemsArray[index] = player;
			index++;
		}
        PlayerListWindow.SetCheckedPlayers(itemsArray);
    }

    /// <summary>
    /// On the widget, Next submits the rebirth. In partner mode it takes the first checked player
    /// as the partner, which is safe because Next is shown only when exactly one is checked.
    /// IsChoosingPartners stays true here, but CheckTitleLabel tests the widget first.
    /// </summary>
    private void NextButtonPressed(object param)
    {
        if (widgetPlayerRebirth.gameObject.activeSelf)
        {
            OnExecuteRebirth();
        }
        else
        {
            widgetPlayerRebirth.SetRebirthPartner(PlayerListWindow.playersChecked[0]);
            widgetPlayerRebirth.SetRequiredTP(SingletonMono<RebirthProxy>.instance.GetRebirthTPCost());
            widgetPlayerRebirth.SetGaugeBarNormalized(SingletonMono<RebirthProxy>.instance.GetPercentageOfSuccess());
            // The checks are cached before the list is hidden so Back from partner mode can
            // restore them.
            localCheckedPlayers = new List<FOX3api.Player>(PlayerListWindow.playersChecked);
            CheckPartnersInDeck();
            SetListOrWidgetActive(false, true, false);
            // The warning only informs; Next state comes from CanDoLimitbreak in
            // SetListOrWidgetActive.
            CheckTPCost();
        }
    }

    private void InitLimitbreakWidget()
    {
        widgetPlayerRebirth = ui.transform.Find("WidgetPlayerRebirth").GetComponent<WidgetPlayerRebirth>();
        widgetPlayerRebirth.SetPercentageText(SingletonMono<LocalizationProxy>.instance.GetKey("Awake.SuccessRate"));
        widgetPlayerRebirth.SetGaugeBarNormalized(0);
    }


    #region SCENE CLASS METHODS

    /// <summary>
    /// The scene framework polls this each frame; returning true hands control to FinishScene.
    /// </summary>
    protected override bool UpdateScene()
    {
        CheckPlayerListUnload();
        return this.isFinish;
    }

    private void CheckPlayerListUnload()
    {
        if (this.isFinish)
        {
            // The list window is destroyed before the scene changes, once isFinish has been set by
            // GoToPreviousScreen or Finish.
            GameObjectHelper.SafeDestroyComponentObject(playerListScript);
        }
    }

    protected override void FinishScene()
    {
        // nextSceneName is Home after leaving with Back and PlayerRebirth after a completed
        // rebirth.
        SceneManager.instance.ChangeScene(nextSceneName, true);
    }

    protected override bool IsFinishInitScene()
    {
        // Init is reported finished only once the list exists and its items have loaded.
        return this.playerListScript != null && playerListScript.isPlayerItemsLoaded;
    }

    #endregion


    #region PLAYER LIST TAP ACTIONS

    private void PlayerTapAction(PlayerListWindow.TapMode mode)
    {
        switch (mode)
        {
            // CHECKING falls through to SINGLE_TAP, so both modes are routed by IsChoosingPartners
            // rather than by the tap mode.
            case PlayerListWindow.TapMode.CHECKING:

            case PlayerListWindow.TapMode.SINGLE_TAP:
                if (!this.IsChoosingPartners)
                {
                    // The proxy is reset before the touched player is stored as the new target.
                    SingletonMono<RebirthProxy>.instance.CleanProxy();                                        
                    SingletonMono<RebirthProxy>.instance.rebirthPlayer = PlayerListWindow.lastTouchedItem;                    
                    widgetPlayerRebirth.SetRebirthPlayer(PlayerListWindow.lastTouchedItem);
					widgetPlayerRebirth.AddBigItemCallback(new Action<string>(OnBigItemTapped));

                    widgetPlayerRebirth.SetRequiredTP(SingletonMono<RebirthProxy>.instance.GetRebirthTPCost());
                    SetListOrWidgetActive(false, true, false);                                        
                    playerListScript.SetTPLabelColor(Color.white);
                }
                else
                {
                    // All items are re-enabled so that DisablePlayers below recomputes the
                    // disabled set from the current checks.
                    playerListScript.EnablePlayers();

                    if(PlayerListWindow.playersChecked.Count > 0)
                    {
                        SingletonMono<RebirthProxy>.instance.SetPartnerPlayer(PlayerListWindow.playersChecked[0]);
                        playerListScript.SetTPValue(SingletonMono<RebirthProxy>.instance.GetRebirthTPCost(), true);
                        playerListScript.SetSuccessRate(SingletonMono<RebirthProxy>.instance.GetPercentageOfSuccess());                        
                    }
                    else
                    {
                        SingletonMono<RebirthProxy>.instance.SetPartnerPlayer(null);
                        playerListScript.SetTPValue(0, true);
                        playerListScript.SetSuccessRate(0);
                    }

                    bool isTPEnough = SingletonMono<RebirthProxy>.instance.IsTPEnough();
                    Color newColor = isTPEnough ? Color.white : Color.red;
                    playerListScript.SetTPLabelColor(newColor);

                    // Example: one partner checked with too little TP shows Next but leaves it
                    // unusable, and the TP label turns red.
                    bool partnerSelected = PlayerListWindow.playersChecked.Count == 1;
                    footer.SetNextButtonActive(partnerSelected);
                    footer.SetNextButtonState(partnerSelected && isTPEnough);

                    // Uses the most recently touched item against EvolutionProxy's warning rarity
                    // level; the result is read when Next executes.
                    hasHighKadai = SingletonMono<PlayerProxy>.instance.PlayerHasRarityKadai(PlayerListWindow.lastTouchedItem, EvolutionProxy.WARNING_KADAI_RARITY_LEVEL);
                }
                DisablePlayers();
                break;
        }
    }
    #endregion

    private void OnExecuteRebirth()
    {
        // Ignores repeated Next taps while a submission is pending.
        if (isExecuting)
        {
            return;
        }

        isExecuting = true;
        CheckRaritiesInPlayers();
    }

    private void CheckTPCost()
    {
        if (!SingletonMono<RebirthProxy>.instance.IsTPEnough())
        {
            // Only shows a dialog with the cost; nothing is blocked here.
            ScenePlayerTraining.ShowNotEnoughTPDialog(SingletonMono<RebirthProxy>.instance.GetRebirthTPCost().ToString());
        }
    }

    private void CheckRaritiesInPlayers()
    {
        var parent = SceneManager.instance.GetNowSceneUI();

        // A partner over the rarity threshold needs confirmation in a dialog; otherwise the
        // request goes out directly.
        if (hasHighKadai)
        {
            ScenePlayerTraining.ShowTrainingConfirmationDialog(parent, false, hasHighKadai, OnDialogButtonPressed);
        }
        else
        {
            ExecuteLimitbreak();
        }
    }

    private void OnDialogButtonPressed(object param)
    {
        // Right confirms and submits; Left closes the dialog and clears isExecuting so Next can be
        // used again. Any other position does nothing.
        var pos = (DialogBase.ButtonPosition)param;

        switch (pos)
        {
            case DialogBase.ButtonPosition.Right:
                DialogBase.CurrentClose();
                ExecuteLimitbreak();
                break;

            case DialogBase.ButtonPosition.Left:
                DialogBase.CurrentClose();
                isExecuting = false;
                break;
        }
        
    }

    private void ExecuteLimitbreak()
    {
        // The global menu stays disabled until OnAnimationEnd re-enables it.
        header.GlobalMenuButtonSetEnable(false);
        SingletonMono<RebirthProxy>.instance.ExecuteLimitbreak();
    }
    

    /// <summary>
    /// Disables players by setting their opacity to 50%.
    /// Rules: current deck players, same Id players when a partner is checked, challenge players and current rebirth player.
    /// </summary>
    private void DisablePlayers()
    {
        // Collects the players to disable into a set, so a player caught by several rules is
        // passed only once.
        var disabled = new HashSet<Player>();

        disabled.UnionWith(SingletonMono<PlayerProxy>.instance.GetLocalPlayersInCurrentDeck());

        // With exactly one partner checked, every candidate from GetSameIdPlayersList is disabled
        // except the checked ones. Example: with candidates A, B and C and B checked, A and C are
        // disabled and B stays tappable so it can be unchecked.
        if(PlayerListWindow.playersChecked.Count == 1)
        {
            disabled.UnionWith(GetSameIdPlayersList());
            foreach(Player player in PlayerListWindow.playersChecked)
            {
                disabled.Remove(player);
            }
        }
        disabled.Add(SingletonMono<RebirthProxy>.instance.rebirthPlayer);

        var challengePlayer = SingletonMono<ChallengeProxy>.instance.GetCurrentChallengePlayer();
        if (challengePlayer != null)
        {
            disabled.Add(challengePlayer);
        }

        playerListScript.DisablePlayers(disabled);
    }

    /// <summary>
    /// Gets the player with same fifa identifier that the player in the parameter has.
    /// </summary>
    /// <returns>The players with same fifa identifier than player.</returns>
    /// <param name="player">Player.</param>
    private Player[] GetPlayersWithSameFifaIdThanPlayer(Player player)
    {
        // Compares the config fifaId of every local player with that of the given player, and
        // includes the player itself in the result.
        List<Player> repeatedPlayers = new List<Player>();
        int srebirthFifaId = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id).fifaId;
        
        foreach (Player localPlayer in SingletonMono<PlayerProxy>.instance.GetLocalPlayers())
        {
            if (srebirthFifaId == SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(localPlayer.id).fifaId)
            {
                repeatedPlayers.Add(localPlayer);
            }
        }
        return repeatedPlayers.ToArray();
    }

    #region big item logic

	private void OnBigItemTapped(string tappedName)
	{
		switch (tappedName)
		{
			// Enters partner mode. The setter runs DisablePlayers against the old list, then the
			// list is rebuilt from the target's same-fifaId players. Cached checks are restored
			// and DisablePlayers runs again, this time against the new list and checks.
			case "Partner":
                SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
                this.IsChoosingPartners = true;

                var spIconsSetup = new PlayerItemSpecialIconSetup
                {
                    isNew = true,
                    isStatusInTeam = true,
                    isStatusChallenge = true,
                    hasKadai = true,
                    isStatusAwake = true,
                    boostStatus = PlayerItemEnums.BoostStatus.ENABLED
                };

                Player[] players = GetPlayersWithSameFifaIdThanPlayer(PlayerListWindow.lastTouchedItem);
                playerListScript.RecreatePlayerList(players);
                playerListScript.IconSetup = spIconsSetup;
		        PlayerListWindow.SetCheckedPlayers(localCheckedPlayers.ToArray());
		        DisablePlayers();
		        // The third flag hides the inventory count and shows the success rate for the
		        // checked partner.
		        SetListOrWidgetActive(true, false, true);
			break;

		    // Behaves the same as Back from the widget, returning to the target list.
		    case "Target":
                SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Back);
		        this.WidgetButtonPressed(footer.BackButton);
                break;
		}
	}

    #endregion 

    private void ShowDialogMessage(string title, string buttonText, string message, SimpleButtonBase.buttonCallBack callback)
    {
        var initParam = new NormalDialog.InitParam();
        initParam.title = title;
        initParam.buttonCenter = buttonText;
        initParam.message = message;
        initParam.callback = callback;
        initParam.buttonType = DialogBase.ButtonType.One;
        NormalDialog.Create(ui, initParam);
    }

    private void RebirthResponseCallback(HttpCommand command, object dto)
    {
        RebirthProxy pr = SingletonMono<RebirthProxy>.instance;
        
        // Plays the animation from the target, partner and result held by the proxy.
        StartAnimation(pr.rebirthPlayer, pr.partnerPlayer, pr.GetResult());

        // The achievement map is stored here but read only after the user continues past the
        // animation; a null dto leaves the previous map as it was.
        if (dto != null)
        {
            var outDTO = (PlayerRebirthOutDto)dto;
            newStageRecordByAchievementId = outDTO.newStageRecordByAchievementId;
        }
    }

    /// <summary>
    /// Calls are (true,false,false) for the target list, (false,true,false) for the widget,
    /// (true,false,true) for partner selection, and (false,false,false) while the animation plays.
    /// </summary>
    private void SetListOrWidgetActive(bool listActive, bool widgetActive, bool headerActive)
    {
        ShowInfoPanelInventory(!headerActive);
        if (headerActive)
        {
            playerListScript.SetSuccessRate(SingletonMono<RebirthProxy>.instance.GetPercentageOfSuccess());
        }

        widgetPlayerRebirth.gameObject.SetActive(widgetActive);
        playerListScript.gameObject.SetActive(listActive);

        if (widgetActive)
        {
            footer.SetBackType(WidgetCommonFooter.BackType.Normal);
            footer.SetNextButtonText(SingletonMono<LocalizationProxy>.instance.GetKey("Awake.RebirthButton"));
            footer.SetNextButtonActive(true);
            // Whether the rebirth button is usable comes from the proxy's own check.
            footer.SetNextButtonState(SingletonMono<RebirthProxy>.instance.CanDoLimitbreak());
        }
        else
        {
            // Outside the widget, the Next button's visibility and state are left to the callers.
            footer.SetBackType(WidgetCommonFooter.BackType.Middle);
			footer.SetNextButtonText(SingletonMono<LocalizationProxy>.instance.GetKey("Footer.GoButton"));
        }
        CheckTitleLabel();
        playerListScript.GetWidgetCommonFilter().CloseOpenedList();
    }

    private void CheckPartnersInDeck()
    {
        // Only warns when the proxy reports a deck player; the flow continues.
        if (SingletonMono<RebirthProxy>.instance.HasDeckPlayer())
        {
            string playerMessageText = SingletonMono<LocalizationProxy>.instance.GetKey("Training.HasDeckPlayer");
            ScenePlayerTraining.ShowDialog(playerMessageText);
        }
    }

    private void ShowInfoPanelInventory(bool show)
    {
        // Toggles the inventory-size label in the list's info header.
        playerListScript.GetInfoHeader().FindChild("inventorySize").gameObject.SetActive(show);
    }

    private void GoToPreviousScreen(object param)
    {
        // Next frame UpdateScene returns true and FinishScene loads Home.
        nextSceneName = SceneManager.SceneName.Home;
        this.isFinish = true;
    }

    /// <summary>
    /// Starts the animation.
    /// </summary>
    /// <param name="player"></param>
    /// <param name="partnerPlayer"></param>
    /// <param name="result"></param>
    private void StartAnimation(Player player, Player partnerPlayer, RebirthProxy.RebirthResult result)
    {
        // Loads the prefab once and adds a fresh animation object under the scene UI. The big
        // item, partner item, finish button and result panel are moved into it, so later widget
        // getters return these moved objects.
        if (rebirthPrefab == null)
        {
            rebirthPrefab = BundleResource.Load<GameObject>("Init/AnimationData/Rebirth/RebirthAnim.prefab");
        }
        
        var rebirthGo = NGUITools.AddChild(this.ui, rebirthPrefab);
        rebirthComponent = rebirthGo.GetComponent<Rebirth>();

        // Set before player
        var beforePlayer = widgetPlayerRebirth.GetPlayerItemBig();
        beforePlayer.transform.SetParent(rebirthComponent.playerItemBefore.transform, false);

        // Set partner
        var afterPlayer = widgetPlayerRebirth.GetPlayerPartner();
        afterPlayer.transform.SetParent(rebirthComponent.playerItemPartner.transform, false);

        this.finishBtn.gameObject.SetActive(true);
        finishBtn.SetParent(rebirthGo.transform, false);

        var infoPanel = widgetPlayerRebirth.GetRebirthResultPanel();
        infoPanel.transform.SetParent(rebirthGo.transform, false);

        header.gameObject.SetActive(false);
        SetListOrWidgetActive(false, false, false);

        Rebirth.RebirthResult resultToAnim;
        // FAILURE maps to FailStay and SUCCESS to Success; every other result maps to FailDown.
        switch (result)
        {
            case RebirthProxy.RebirthResult.FAILURE:
                resultToAnim = Rebirth.RebirthResult.FailStay;
                SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.BreakThrough_Failed);
                break;
            case RebirthProxy.RebirthResult.SUCCESS:
                resultToAnim = Rebirth.RebirthResult.Success;
                SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.BreakThrough);
                break;
            default:
                resultToAnim = Rebirth.RebirthResult.FailDown;
                SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.BreakThrough_Failed);
                break;
        }
        infoPanel.SetActive(false);

        RebirthProxy.RebirthPreviewStats statsBeforeRebirth = SingletonMono<RebirthProxy>.instance.PreviewStats;
        widgetPlayerRebirth.SetVisualMode(true);
        // The before stats come from the preview and the after stats from the proxy's current
        // rebirthPlayer parameters.
        widgetPlayerRebirth.SetAfterPentagonStats(statsBeforeRebirth.before, SingletonMono<RebirthProxy>.instance.rebirthPlayer.parameters, resultToAnim);
        widgetPlayerRebirth.SetAfterTextures(SingletonMono<RebirthProxy>.instance.rebirthPlayer.rebirths);

        rebirthComponent.StartAnimation(OnAnimationEnd, player.rebirths, resultToAnim);
        footer.gameObject.SetActive(false);
        widgetCommonTitleBar.SetActive(false);
        isPlayingAnimation = true;
    }

    /// <summary>
    /// Restores the scene after the animation end.
    /// </summary>
    private void OnAnimationEnd()
	{
		// Refreshes the big item from the proxy's target, shows the result panel, switches the
		// button label to continue, and re-enables the global menu.
		widgetPlayerRebirth.GetPlayerItemBig().SetPlayer(SingletonMono<RebirthProxy>.instance.rebirthPlayer);
        widgetPlayerRebirth.GetRebirthResultPanel().SetActive(true);
        rebirthComponent.rebirthGradeAfter.gameObject.SetActive(false);
        rebirthComponent.HideBackground();
        finishBtn.FindChild("textLayer").GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("LoginBonus.Tap");
        isPlayingAnimation = false;

        header.GlobalMenuButtonSetEnable(true);
    }

    private void CheckTitleLabel()
    {
        // Priority is widget, then partner selection, then target list; this is why the widget
        // title wins while IsChoosingPartners is still true.
        if (widgetPlayerRebirth.gameObject.activeSelf)
        {
            SetupSceneTitle(SingletonMono<LocalizationProxy>.instance.GetKey("Awake.RebirthConfirmation"));
        }
        else if (IsChoosingPartners)
        {
            SetupSceneTitle(SingletonMono<LocalizationProxy>.instance.GetKey("Awake.PartnerSelect"));
            this.playerListScript.HideInfoButton();
        }
        else
        {
            SetupSceneTitle(SingletonMono<LocalizationProxy>.instance.GetKey("Awake.TargetPlayer"));

            // The info button appears only when HomeProxy has an info URL for LIMITBREAK.
            if (SingletonMono<HomeProxy>.instance.InfoURLExists(HomeProxy.INFO_TYPE.LIMITBREAK))
            {
                this.playerListScript.SetInfoButton();                
            }
        }
    }

    private void SetupSceneTitle(string title)
    {
        // InitScene reaches this before the title bar exists, so a null title bar is skipped.
        if (widgetCommonTitleBar != null)
        {
            widgetCommonTitleBar.SetText(title);
        }
    }

    private void ShowAchievements()
    {
        // Shows the achievements above everything on the top camera; their finish event calls
        // Finish.
        GameObject achievementPrefab = BundleResource.Load<GameObject>("Init/AnimationData/Achievement/AchievementGet.prefab");

        GameObject instantiatedPrefab = NGUITools.AddChild(UIManager.instance.topCamera.gameObject, achievementPrefab);

        achievementList = instantiatedPrefab.AddComponent<AchievementList>();
        achievementList.Init(newStageRecordByAchievementId);
        achievementList.OnFinishEvent = this.Finish;
    }
    
    
    /// <summary>
    /// Calls next scene.
    /// Skips the animation if it's playing
    /// </summary>
    private void NextScene()
    {
        // A tap during the animation only skips it and relabels the button; the following tap
        // continues.
        SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
        if (isPlayingAnimation)
        {
            this.rebirthComponent.SkipAnimation();
            isPlayingAnimation = false;
            finishBtn.FindChild("textLayer").GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("LoginBonus.Tap");
        }
        else
        {
            CheckMyDeckPotentialRate();
        }
    }

    /// <summary>
    /// Checks if my deck PR has increased due to a rebirth.
    /// If PR has increased we play an animation inicating that
    /// then we check the achivements
    /// </summary>
    private void CheckMyDeckPotentialRate()
    {
        // Example: an increase of 5 with the deck now at 120 animates from 115 to 120, then checks
        // achievements.
        if (SingletonMono<RebirthProxy>.instance.LastRebirthMyDeckPotentialRatingIncrese > 0)
        {
            int increase = SingletonMono<RebirthProxy>.instance.LastRebirthMyDeckPotentialRatingIncrese;
            Deck myDeck = SingletonMono<DeckProxy>.instance.GetLocalDeck(SingletonMono<MatchProxy>.instance.ChosenDeckId);
            int newPR = SingletonMono<DeckProxy>.instance.GetDeckPotentialRating(myDeck);
            int lastPR = newPR - increase;
            TeamRateChangeAnimation ani =  TeamRateChangeAnimation.Create(UIManager.instance.uiCamera.gameObject);
            ani.PlayOpenAnimation(lastPR, newPR, CheckAchievements);
        }
        else
        {
            CheckAchievements();
        }
    }

    /// <summary>
    /// Checks if there is any achievement to show.
    /// If there is an achivement it shows it and ends the scene when the user has seen it
    /// * If no achievement, it ends the scene directly
    /// </summary>
    private void CheckAchievements()
    {
        if (this.newStageRecordByAchievementId != null && this.newStageRecordByAchievementId.Count > 0)
        {
            ShowAchievements();
            // The map is cleared once handed over, and Finish runs from the list's finish event
            // instead.
            this.newStageRecordByAchievementId = null;
        }
        else
        {
            Finish();
        }

    }

    /// <summary>
    /// Ends the scene and reloads the rebirth scene
    /// </summary>
    private void Finish()
    {
        // Destroys any achievement display and reloads this scene, so the candidate list is
        // rebuilt from the updated players.
        if (achievementList != null)
        {
            GameObject.Destroy(achievementList.gameObject);
            achievementList = null;
        }

        nextSceneName = SceneManager.SceneName.PlayerRebirth;
        this.isFinish = true;
    }
}
