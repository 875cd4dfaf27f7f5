using JuegoMatch;
using MatchSummary = JuegoMatch.MatchSummary;
using UnityEngine;
using System;
using Menu;
using System.Collections;
using System.Collections.Generic;
using Torravan;
#if UNITY_EDITOR
using TorravanDebug;
#endif

#region widget team deck

public class WidgetTeamDeck : MonoBehaviour, ISpawnable
{
    private const int NUM_SUBS = 7;

    public delegate void ButtonPressed(object param);
    public delegate void PlayerButtonPressed(FOX3api.Player player);
    public delegate void OnWidgetLoaded();

    private const float FOOTER_ANIMATE_TIME = 0.25f;
    private const float FORMATION_ANIMATE_TIME = 0.5f;
    private const float RESERVE_APPEAR_TIME = 0.3f;
    private const float DRAG_PROCESS_TIME = 0.15f;
    private const float DECK_SWIPE_ANIMATE_TIME = 0.3f;
    private const float PAGER_IN_POSITION = -382f;
    private const float PAGER_OUT_POSITION = -1382f;
    private const float RESIZE_DRAG_DELAY_TIME = 0.2f;
    private const int INITIAL_DECK = 1;
    private const int INVALID_FORMATION = -1;

    
    public struct Options
    {
        public Dictionary<int, FOX3api.Deck> decks;
        public Dictionary<int, FOX3api.Player> playersByInventoryId;
        public ButtonPressed backButtonPressed;
        public ButtonPressed nextButtonPressed;
        public ButtonPressed autoButtonPressed;
        public ButtonPressed deckButtonPressed;
        public PlayerButtonPressed trainingButtonPressed;
        public PlayerItemDragDrop.DragDelegate DragEventDelegate;
        public bool isEditable;
        public bool isDeckSelectable;
        public bool isSubstituteMode;

        public bool isLongTappable;
        public bool isForceShowBadIcons;
        public Dictionary<int, PlayerIconExtensionData> matchResultPlayerData;
        public WidgetCommonFooter.ButtonPressed middleButtonPressed;

        public string backButtonLabel;
        public string middleButtonLabel;
        public string nextButtonLabel;
        public string noticeText;

        public int startDeckId;

        public PlayerItemEnums.BackgroundTypes backgroundType;
        public string clubName;
        public bool isHideBonusEffects;
        public bool isDisableFormationButton;
        public bool isShowAcquiredExperience;
        public int acquiredExperience;

        public PlayerItemFlatTextures playerItemFlatTextures;
    }

    [SerializeField]
    private Transform teamWindow;
    [SerializeField]
    private Transform subsArea;
    [SerializeField]
    private GameObject empty;
    [SerializeField]
    private GameObject buttonFormation;
    [SerializeField]
    private GameObject subInfoDisplay;
    [SerializeField 
#if UNITY_EDITOR
    , TorravanDebug.Catalogue(MemberSourceAttribute.Source.ViewableMember)
#endif
    ]
    public WidgetDeckHeader widgetDeckHeader;
    [SerializeField
#if UNITY_EDITOR
    , TorravanDebug.Catalogue(MemberSourceAttribute.Source.ViewableMember)
#endif
    ]
    public WidgetCommonFooter widgetCommonFooter;
    [SerializeField]
    public GameObject noticeTextGO;
    [SerializeField]
    private GameObject buttonAuto;
    [SerializeField 
#if UNITY_EDITOR
    , TorravanDebug.Catalogue(MemberSourceAttribute.Source.ViewableMember)
#endif
    ]
    private UIWidget subInfoArea;
    [SerializeField]
    private Transform acquiredExperience;
    [SerializeField]
    private UILabel acquiredExperienceLabel;

    [SerializeField]
    private Transform deckParentTransform;
    [SerializeField]
    private GameObject buttonDeck;

    [SerializeField]
    private UIPanel deckPanel;

    public UIWidget SubInfoArea { get { return subInfoArea; } }

    public bool IsFormationFooter { get { return isFormationMode; } }

    public bool IsWidgetLoaded { get { return isWidgetLoaded; } }

    public bool isDragFromListSuccess;

    #region Variables

    private Vector2 SHADOW_OFFSET = new Vector2(-68, 74);
    //Formation and Deck windows
    private WidgetTeamFormation widgetTeamFormation;
    private int newFormationId = INVALID_FORMATION;
    private FOX3api.ConfigFormationDefinition originalFormationDef;

    //Deck
    public Dictionary<int, FOX3api.Deck> Decks { get { return decks; } } // {deckId, deck}
    private Dictionary<int, FOX3api.Deck> decks;
    //All deck players ids
    private Dictionary<int, FOX3api.Player> playersByInventoryId; // {inventoryId, player}
    private Dictionary<int, int> playersInvIdToPositions { get; set; } // {playerInvId, positionId}

    private FOX3api.Deck currentDeck;
    private int currentDeckTab = INITIAL_DECK;
    private List<Transform> deckTransforms;
    private Transform currentDeckTransform;

    private BasePlayerItem currentDragPlayer;
    private PlayerListWindow scenePlayerList = null;

    private List<FOX3api.Player> m_playerItemsToLoad = new List<FOX3api.Player>();

    private Dictionary<string, WidgetFormationLine> widgetFormationLines = new Dictionary<string, WidgetFormationLine>();

    private Dictionary<int, BasePlayerItem> captainPlayerItems = new Dictionary<int, BasePlayerItem>();

    //Start index from 0
    private Dictionary<int, int> mapDeckIdToSlotId = new Dictionary<int, int>();
    private List<GameObject> subButtonsList = new List<GameObject>();

    //Contains sub playerids within deck
    private List<int> substitutesByInvId { get; set; }
	
	private Vector3 subsAreaPosition = Vector3.zero;

    //Dragging decks
    private bool isFormationMode = false;
    private bool isFormationModeAnimating = false;
    private bool isFormationChangeAnimating = false;
    private bool isReserveOpen = false;
    private bool isDeckSameAsLast = false;
    private bool isReserveRefreshed = false;
    private bool isDisabled = false;
    private HashSet<PlayerItemFlat> m_playerItemFlats = new HashSet<PlayerItemFlat>();
    private HashSet<PlayerItemFlat> m_emptyPlayerItemFlats = new HashSet<PlayerItemFlat>();
    private Dictionary<int, List<Transform>> playerItemPositionColors = new Dictionary<int, List<Transform>>();

    private Dictionary<int, Vector2> playerInvIdToOriginalPosition;
    private Dictionary<int, int> playerInvIdToOriginalPositionId;

    private bool isDeckStatsReset = false;

    private bool isPlayerDragBeginning = false;

    private Options options;

    private PlayerListButton playerListButton;

    private GameObject positionColorPrefab;
    private List<TweenRotation> ThumbsUpPlayerPositions = new List<TweenRotation>();
    private PlayerItemFlatTextures m_playerItemFlatTextures;

    private bool isWidgetLoaded;

    #endregion

    #region ISpawnable

    void ISpawnable.Despawn()
    {
        ClearSpawnedItems();

        DespawnFormationPrefabs();
        SpawnPoolUtility.DespawnUI("MainUIPool", transform);

        RemoveLines();

        ResetWidgets();

        if(widgetTeamFormation != null && options.isEditable)
            SpawnPoolUtility.Despawn<WidgetTeamFormation>(widgetTeamFormation);

        if (scenePlayerList != null)
            GameObjectHelper.SafeDestroyImmediate(scenePlayerList.gameObject);

        GameObjectHelper.SafeDestroyComponentObject(playerListButton);
    }
    #endregion

    private void ResetWidgets()
    {
        subsArea.localPosition = subsAreaPosition;
        isFormationMode = false;

        isDeckStatsReset = false;
    }

    #region Spawn/despawn
    public static WidgetTeamDeck Spawn(Transform parent, Options options)
    {
        ProfilerUtility.BeginSample("WidgetTeamDeck.Spawn");
        GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneTeamDeck/WidgetTeamDeck.prefab");
        Transform instance = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent);
        WidgetTeamDeck widgetTeamDeck = instance.GetComponent<WidgetTeamDeck>();

        widgetTeamDeck.Init(options);
        widgetTeamDeck.SetDeckPanelAlpha(1f);

        var deck = SingletonMono<DeckProxy>.instance.GetLocalDeck(widgetTeamDeck.GetCurrentDeckId());
        widgetTeamDeck.widgetDeckHeader.SetAutoDeckText(deck.optimizationType);
        ProfilerUtility.EndSample();
        return widgetTeamDeck;
    }
    #endregion

    #region Init
    public void Init(Options options)
    {
        subsAreaPosition = subsArea.localPosition;

		m_playerItemFlatTextures = options.playerItemFlatTextures;
		if(m_playerItemFlatTextures == null){
			m_playerItemFlatTextures = SingletonMono<Resident>.instance.GetPlayerItemFlatTextures(Resident.PlayerItemFlatTexturesType.TEAM_DECK);
		}
		DebugUtils.Assert(null != m_playerItemFlatTextures, String.Empty, DebugUtils.Hockey.SEND_ALWAYS);

        ResetWidgets();
        CommMarkPanel.instance.SetDisp(true);
        isWidgetLoaded = false;
        isReserveRefreshed = false;

        name = "WidgetTeamDeck";
        this.options = options;

        decks = SingletonMono<DeckProxy>.instance.CloneDecks(options.decks);
        playersByInventoryId = options.playersByInventoryId;

        //Start with first deck
        int startDeckId = options.startDeckId > 0 ? options.startDeckId : INITIAL_DECK;
        currentDeckTab = startDeckId;

        captainPlayerItems.Clear();

        InitWidgetDeckHeader();

        buttonFormation.gameObject.SetActive(options.isEditable);
        subInfoDisplay.SetActive(options.isSubstituteMode);

        UpdateSubTurns();

        //Load all the position colors prefabs first and cache them
        positionColorPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/PlayerItem/PlayerItemPositionColor.prefab");

        CreateDecks();

        bool isAutoButtonActive = options.isEditable && !options.isSubstituteMode;

        buttonAuto.gameObject.SetActive(isAutoButtonActive);
        if(isAutoButtonActive)
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonAuto.gameObject, OnAutoButtonPressed);

        if(options.isEditable)
        {
            WidgetTeamFormation.Options formationOptions = new WidgetTeamFormation.Options();
            formationOptions.formationPressed = OnFormationPressed;
            widgetTeamFormation = WidgetTeamFormation.Spawn(teamWindow, formationOptions);
        }

        ToggleActiveDeck();

        if(options.isEditable)
            widgetTeamFormation.OrigFormationId = currentDeck.formationId;

        UpdateReserves();

        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonFormation, OnClickFormation);

        LoadPlayers();

        //Common footer widget
        WidgetCommonFooter.Options widgetCommonFooterOptions = new WidgetCommonFooter.Options();
        widgetCommonFooterOptions.OffSendDisableOnClickAtNext = true;
        if(options.backButtonPressed != null)
            widgetCommonFooterOptions.backButtonPressed = OnClickBack;

        if(options.nextButtonPressed != null)
            widgetCommonFooterOptions.nextButtonPressed = OnClickSubmit;

        if(!string.IsNullOrEmpty(options.backButtonLabel))
            widgetCommonFooterOptions.backButtonLabel = options.backButtonLabel;

        if(!string.IsNullOrEmpty(options.middleButtonLabel))
        {
            widgetCommonFooterOptions.middleButtonPressed = options.middleButtonPressed;
            widgetCommonFooterOptions.middleButtonLabel = options.middleButtonLabel;
        }

        if(!string.IsNullOrEmpty(options.nextButtonLabel))
            widgetCommonFooterOptions.nextButtonLabel = options.nextButtonLabel;

        string optionText = !string.IsNullOrEmpty(options.noticeText) ? options.noticeText : string.Empty;

        if(noticeTextGO != null)
        {
            noticeTextGO.GetComponent<UILabel>().text = optionText;
            noticeTextGO.SetActive(optionText != string.Empty);
        }
        MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Formation.png", false);

        widgetCommonFooter.Init(widgetCommonFooterOptions);

        EnableAllButtons();

        if (options.isDisableFormationButton)
            SimpleButtonUtility.SetState(buttonFormation, UIButtonColor.State.Disabled);

        acquiredExperience.gameObject.SetActive(options.isShowAcquiredExperience && 0 < options.acquiredExperience);
        if (acquiredExperience.gameObject.activeInHierarchy)
            acquiredExperienceLabel.text = options.acquiredExperience.ToString();

        if (buttonDeck.activeSelf)
        {
            SetupDeckButtons();
            SetSubButtonActive(startDeckId);
            SetDeckIdText(startDeckId);
            CheckCurrentDeckValidity();
        }
    }

    private void InitWidgetDeckHeader()
    {
        WidgetDeckHeader.Options widgetDeckHeaderOptions = new WidgetDeckHeader.Options();
        widgetDeckHeaderOptions.backgroundType = options.backgroundType;
        widgetDeckHeaderOptions.clubName = options.clubName;
        widgetDeckHeaderOptions.isEditable = options.isEditable;
        widgetDeckHeader.Init(widgetDeckHeaderOptions);
    }

    private void CreateDecks()
    {
        int numDecks = decks.Count;
        List<GameObject> deckGameObjects = new List<GameObject>();

        //Enable dropdown deck
        buttonDeck.SetActive(decks.Count > 1);

        if(options.isDeckSelectable)
        {
            int startDeckId = options.startDeckId > 0 ? options.startDeckId : INITIAL_DECK;
            originalFormationDef = GetConfigFormationDefinition(decks[startDeckId].formationId); //original formation def
        }

        deckGameObjects.Add(deckParentTransform.gameObject);

        DespawnFormationPrefabs();

        if(currentDeckTransform != null) currentDeckTransform.gameObject.SetActive(false);
        deckTransforms = new List<Transform>();
        GameObject deckParentGameObject = deckParentTransform.gameObject;
        for(int i = 0; i < numDecks; i++)
        {
            const int ZERO_BASED_OFFSET = 1;
            var deckId = i + ZERO_BASED_OFFSET;
            FOX3api.Deck deck = decks[deckId];
            string deckGOName = GetDeckGOName(deck.deckId);

            Transform deckPrefab = deckParentGameObject.transform.FindChild(deckGOName);
            GameObject deckGO = null;

            if(deckPrefab == null)
            {
                //We have an instance saved ahead of time with deck number, if it's not found as a child of the parent let's create one
                //This is important for team deck swiping animations

                string bgPath = PlayerItemUtility.IsUserView(options.backgroundType) ?
                    FormationThumbnail.FormationPaths[deck.formationId - 1] :
                    FormationThumbnail.FormationPathsOpponent[deck.formationId - 1];

                GameObject deckPrefabGO = BundleResource.Load<GameObject>(bgPath);
                
                Transform instance = SpawnPoolUtility.SpawnUI("MainUIPool", deckPrefabGO, deckParentGameObject.transform);
                deckGO = instance.gameObject;
            }
            else
            {
                deckGO = deckPrefab.gameObject;
            }

            deckGO.name = deckGOName;
            deckGO.transform.localPosition = new Vector2(0, 0);

            Transform areaTransform = deckGO.transform.GetChild(0); //area1 to add positions, all initially disabled
            areaTransform.gameObject.SetActive(deck.deckId == currentDeckTab);

            if(noticeTextGO != null)
            {
                noticeTextGO.transform.parent = areaTransform;
                noticeTextGO.transform.localPosition = new Vector2(0, noticeTextGO.transform.localPosition.y);
            }
            deckTransforms.Add(areaTransform);
        }
    }

    private void DespawnFormationPrefabs()
    {
        if (deckTransforms == null)
            return;

        for (int i = 0; i < deckTransforms.Count; i++)
        {
            Transform t = deckTransforms[i];
            if(t != null)
            {
                SpawnPoolUtility.DespawnUI("MainUIPool", t.parent);
                t = null;
            }
        }
        deckTransforms.Clear();
    }

    private void RemoveLines()
    {
        foreach (var pair in widgetFormationLines)
        {
            Destroy(pair.Value.gameObject);
        }

        widgetFormationLines.Clear();
    }

    #endregion

    #region Logic
    private FOX3api.ConfigFormationDefinition GetConfigFormationDefinition(int formationId)
    {
        return SingletonMono<DeckProxy>.instance.GetDeckFormationDefinition(formationId);
    }

    public void SetDeckPanelAlpha(float alpha)
    {
        deckPanel.alpha = alpha;
    }

    public void SetVisible(bool isVisible)
    {
        CommMarkPanel.instance.SetDisp(!isVisible);

        if(isVisible)
        {
            MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Formation.png", true);
        }
        else
        {
            MenuBG.instance.Hide(false);
        }
    }

    public void OnReserveButtonPressed(object param)
    {
        if(PlayerItemDragDrop.DragDropDisabled) return;

        PlayerItemDragDrop.DragDropDisabled = true;
        Invoke("ResetDragDropDisabled", 0.3f);

        if(isReserveOpen) playerListButton.HideList();
        else
        {
            isReserveRefreshed = false;
            playerListButton.OnMainButtonPressed(param);
        }

        ToggleReserveOpen();
    }

    private void ResetDragDropDisabled()
    {
        PlayerItemDragDrop.DragDropDisabled = false;
    }

    private void ToggleReserveOpen()
    {
        string buttonSwitch = isReserveOpen ? "TeamDeck.ReservePlayers" : "TeamDeck.CloseList";
        widgetCommonFooter.SetMiddleButtonText(SingletonMono<LocalizationProxy>.instance.GetKey(buttonSwitch));

        isReserveOpen = !isReserveOpen;
        CheckCurrentDeckValidity();

        if(isReserveOpen)
        {
            widgetCommonFooter.DisableBackNextButtons();
            CheckCurrentDeckPlayers();
        }
        else
        {
            widgetCommonFooter.EnableFooterButtons();
        }
    }

    public void CheckCurrentDeckPlayers()
    {
        int deckId = GetCurrentDeckId();
        if(deckId == SingletonMono<MatchProxy>.instance.ChosenDeckId) UpdateReserves(true);
    }
	
	public void SetFooterButtonsEnabled(bool enabled)
    {
        if(enabled) widgetCommonFooter.EnableFooterButtons();
        else widgetCommonFooter.DisableFooterButtons();
    }

    #endregion

    #region Decks
    private void CreatePlayerList()
    {
        if(!options.isEditable || options.isSubstituteMode || playerListButton != null)
            return;

        bool isCreatePlayerListButton = options.isEditable && !options.isSubstituteMode;

        //Check first player on player list is not drop-disabled first
        FOX3api.Player[] listPlayers = SingletonMono<PlayerProxy>.instance.GetLocalPlayersNotInDeck(currentDeck);
      
        if(isCreatePlayerListButton && playerListButton == null)
        {
            PlayerListWindow.SetPlayersOnList(SingletonMono<TutorialProxy>.instance.IsTutorialFinished ? SingletonMono<PlayerProxy>.instance.GetLocalPlayers() : listPlayers);

            playerListButton = PlayerListButton.Create(teamWindow.gameObject);
            playerListButton.SetButtonListCallback(OnButtonListCallback);
        }

        bool enableFilterButtons = listPlayers.Length > 0;

        scenePlayerList = playerListButton.GetPlayerListScript();
        scenePlayerList.GetWidgetCommonFilter().EnableFilterButtons(enableFilterButtons);
        scenePlayerList.SetDragEventDelegate(DragEventDelegate);
        scenePlayerList.SetSwapEventDelegate(SwapEventDelegate);
        scenePlayerList.tapMode = PlayerListWindow.TapMode.DRAG_N_DROP;
        PlayerItemSpecialIconSetup iconSetup = new PlayerItemSpecialIconSetup();
        iconSetup.isNew = true;
        iconSetup.boostStatus = PlayerItemEnums.BoostStatus.ENABLED;
        scenePlayerList.IconSetup = iconSetup;
    }

    public FOX3api.Deck GetCurrentDeck()
    {
        return currentDeck;
    }

    public int GetCurrentDeckId()
    {
        return currentDeck.deckId;
    }

    private void OnButtonListCallback()
    {
        Invoke("ProgressTutorial", 0.3f);
    }

    private void ProgressTutorial()
    {
        if(SingletonMono<TutorialProxy>.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.TEAM_DECK_EXPLAIN) 
            SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode();    
    }

    private void OnCarouselAnimationComplete(bool isLeft)
    {
        UpdateReserves();
        EnableAllButtons();
        ResetDragDropDisabled();

        if(widgetTeamFormation != null) //Could have been despawned if the deck parent's other child deck is cleared asynchronously for some reason
            widgetTeamFormation.OrigFormationId = 0;
    }

    public void SetCurrentDeckId(int deckId)
    {
        currentDeckTab = deckId;
        SetActiveDeckData();
        SetDeckIdText(deckId);
    }

    public void RefreshCurrentDecks(Dictionary<int, FOX3api.Deck> decks)
    {
        this.decks = decks;
    }

    private void SetCurrentDeckText(bool isComparePlayer)
    {
        if(widgetDeckHeader == null || widgetDeckHeader.gameObject == null)
        {
            return;
        }

        widgetDeckHeader.SetDeckText(currentDeck);
        widgetDeckHeader.SetupBonusDialog(currentDeck);
    }

    private void OnButtonDeckPressed(object param)
    {
        SetDeckSubButtonActive(true);
    }

    private void OnButtonSubDeckPressed(object param)
    {
        int deckId = (int)param;
        SetDeckSubButtonActive(false);
        if(deckId == currentDeckTab) return;
        currentDeckTransform = deckTransforms[currentDeckTab - 1];//-1 since deck id starts 1
        currentDeckTab = deckId;
        SetDeckIdText(deckId);
        SetSubButtonActive(deckId);
        CheckCurrentDeckValidity();

        bool showWarning = !SingletonMono<DeckProxy>.instance.IsValidDeck(decks[deckId]);
        SetButtonDeckWarning(buttonDeck, showWarning);

        if(options.deckButtonPressed != null)
            options.deckButtonPressed.Invoke(decks[deckId]);
        else
            ToggleActiveDeck();
    }

    private void SetDeckSubButtonActive(bool flag)
    {
        GameObject subButtons = buttonDeck.transform.FindChild("SubButtons").gameObject;
        subButtons.SetActive(flag);
        buttonDeck.transform.FindChild("Button").gameObject.SetActive(!flag);
        buttonDeck.transform.FindChild("Icon").gameObject.SetActive(false);
        buttonDeck.transform.FindChild("ID").gameObject.SetActive(!flag);
        SetButtonDeckWarning(buttonDeck, false);
    }

    private void SetDeckIdText(int deckId)
    {
        UILabel deckIdLabel = buttonDeck.transform.FindChild("ID").GetComponent<UILabel>();
        deckIdLabel.text = deckId.ToString();
    }

    private void SetupDeckButtons()
    {
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonDeck, OnButtonDeckPressed, currentDeck.deckId);

        subButtonsList.Clear();
        mapDeckIdToSlotId.Clear();

        Transform subButtonsTransform = buttonDeck.transform.FindChild("SubButtons");
        SetDeckSubButtonActive(false);

        var deckEnumerator = decks.GetEnumerator();
        int currentIdx = 0;
        
        while(deckEnumerator.MoveNext() && currentIdx < decks.Count)
        {
            GameObject subButton = subButtonsTransform.FindChild("ButtonDecks0" + currentIdx).gameObject;
            subButton.SetActive(true);
            FOX3api.Deck deckValue = deckEnumerator.Current.Value;
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(subButton, OnButtonSubDeckPressed, deckValue.deckId);
            subButtonsList.Add(subButton);

            bool showWarning = !SingletonMono<DeckProxy>.instance.IsValidDeck(deckValue);
            SetButtonDeckWarning(subButton, showWarning);

            mapDeckIdToSlotId[deckValue.deckId] = currentIdx;
            currentIdx++;
            subButton.transform.FindChild("ID").GetComponent<UILabel>().text = currentIdx.ToString();
        }
    }

    private void SetButtonDeckWarning(GameObject button, bool showWarning)
    {
        button.transform.FindChild("Mark").gameObject.SetActive(showWarning);
        button.transform.FindChild("Mark/Caution").gameObject.SetActive(showWarning);
    }

    public void SetSubButtonActive(int deckId)
    {
        if(mapDeckIdToSlotId.Count <= 0) return;

        int localIndex = mapDeckIdToSlotId[deckId];
        int playingDeckIndex = mapDeckIdToSlotId[SingletonMono<MatchProxy>.instance.ChosenDeckId];
        for(int i = 0; i < subButtonsList.Count; i++)
        {
            GameObject subButton = subButtonsList[i];
            Transform subButtonSprite = subButton.transform.FindChild("Button");

            UISprite spriteBkg = subButtonSprite.GetComponent<UISprite>();
            UIButton buttonSprite = subButtonSprite.GetComponent<UIButton>();

            subButton.transform.FindChild("ActEff").gameObject.SetActive(playingDeckIndex == i);

            if(playingDeckIndex == i)
            {
                spriteBkg.spriteName = "TeamFormationDeck_BtnBgActive01";
                buttonSprite.normalSprite = "TeamFormationDeck_BtnBgActive01";
                buttonSprite.pressedSprite = "TeamFormationDeck_BtnBgActive01_2";
            }
            else if(localIndex == i)
            {
                spriteBkg.spriteName = "TeamFormationDeck_BtnBgActive01_2";
                buttonSprite.normalSprite = "TeamFormationDeck_BtnBgActive01_2";
                buttonSprite.pressedSprite = "TeamFormationDeck_BtnBgActive01_2";
            }
            else
            {
                spriteBkg.spriteName = "TeamFormationDeck_BtnBg20";
                buttonSprite.normalSprite = "TeamFormationDeck_BtnBg20";
                buttonSprite.pressedSprite = "TeamFormationDeck_BtnBg20_2";
            }
        }
    }

    private void SetActiveDeckData()
    {
        //Before we change decks, let's get the difference, see if the deck tabs have the same ids as the new decks
        isDeckSameAsLast = SingletonMono<DeckProxy>.instance.IsDeckSamePlayers(currentDeck, decks[currentDeckTab]);
        currentDeck = decks[currentDeckTab];
        originalFormationDef = GetConfigFormationDefinition(currentDeck.formationId);
        if(options.isEditable) SingletonMono<DeckProxy>.instance.EditingDeckId = currentDeck.deckId;

        currentDeckTransform = deckTransforms[currentDeckTab - 1];
        currentDeckTransform.gameObject.SetActive(true);
        SetCurrentDeckText(false);
        widgetDeckHeader.SetDeckText(currentDeck);
        widgetDeckHeader.SetAutoDeckText(currentDeck.optimizationType);
        SetCurrentPlayersInDeck(currentDeck);
        HighlightBadPositions();

        CheckCurrentDeckValidity();

        UpdateReserves();
    }

    public void ToggleActiveDeck()
    {
        //Hide last one
        if(currentDeckTransform != null) currentDeckTransform.gameObject.SetActive(false);
        RemoveLines();

        SetActiveDeckData();
    }

    private void CheckCurrentDeckValidity()
    {
        if(subButtonsList.Count <= 0 || decks.Count <= 1) return;

        foreach (var item in decks)
        {
            int subId = GetSlotIdForDeckId(item.Key);
            GameObject subButton = subButtonsList[subId];
            bool showWarning = !SingletonMono<DeckProxy>.instance.IsValidDeck(item.Value);

            SetButtonDeckWarning(subButton, showWarning);
        }

        bool isValid = SingletonMono<DeckProxy>.instance.IsValidDeck(decks[GetCurrentDeckId()]);
        widgetCommonFooter.SetNextButtonState(isValid);
        var sbutton = buttonFormation.GetComponent<SimpleSpriteButton>();
        sbutton.SetEnable(isValid);
    }
#endregion

    #region Players
    //Forces update no simple changes
    public void UpdateReserves(bool forceUpdate = false)
    {
        if(!isDeckSameAsLast && options.isEditable || forceUpdate)
        {
            if(scenePlayerList != null)
            {
                FOX3api.Player[] listPlayers = SingletonMono<PlayerProxy>.instance.GetLocalPlayersNotInDeck(currentDeck);
                bool enableFilterButtons = listPlayers.Length > 0;

                scenePlayerList.RefreshPlayerIconsWithPlayersList(listPlayers);
                WidgetCommonFilter filter = scenePlayerList.GetWidgetCommonFilter();
                filter.EnableFilterButtons(enableFilterButtons);
                filter.ShowEmpty(!enableFilterButtons);
            }
        }
    }

    private void LoadPlayers()
    {
        RemoveLines();
        ClearSpawnedItems();

        StartCoroutine(LoadPlayerItemsAndPreRender());

        FOX3api.Deck deck = decks[currentDeckTab];
        SpawnPlayerItemFlatsInDeck(deck, currentDeckTransform, true);
        SetCurrentPlayersInDeck(currentDeck);
    }

    public void RespawnPlayerItemsInCurrentDeck()
    {
        CreateDecks();
        currentDeckTransform = deckTransforms[currentDeckTab - 1]; //deckTab one based
        isWidgetLoaded = false;
        LoadPlayers();

        FOX3api.Player[] listPlayers = SingletonMono<PlayerProxy>.instance.GetLocalPlayersNotInDeck(currentDeck);
        scenePlayerList.RefreshPlayerIconsWithPlayersList(listPlayers);
    }

    private void SetCurrentPlayersInDeck(FOX3api.Deck deck)
    {
        playersInvIdToPositions = deck.playersInvIdToPositions;
        substitutesByInvId = deck.substitutesByInvId;
    }

    private void SetCaptainPlayerItem(int deckIndex, BasePlayerItem playerItem)
    {
        int deckId = decks.Count > 1 ? deckIndex : 1;
        decks[deckId].captainInvId = playerItem.InventoryId;
        if(!captainPlayerItems.ContainsKey(deckId))
        {
            captainPlayerItems.Add(deckId, playerItem);

            bool isPlayerValid = playerItem.player.IsPlayerValid();
            playerItem.SetCaptainIconEnable(true && isPlayerValid);
        }
        else
        {
            captainPlayerItems[deckId].SetCaptainIconEnable(false);
            captainPlayerItems.Remove(deckId);
            captainPlayerItems.Add(deckId, playerItem);
            playerItem.SetCaptainIconEnable(true);
            PlayCaptainChant(SingletonMono<PlayerProxy>.instance.GetLocalPlayerTeamId(decks[deckId].captainInvId), false);
        }
    }

    private void PlayCaptainChant(int teamId, bool isFirstChant)
    {
        SoundManager.instance.PlayChant(teamId, isFirstChant);
    }

    public void PlayDefaultCaptainChant(SceneManager.SceneName previousSceneName)
    {
        PlayCaptainChant(SingletonMono<PlayerProxy>.instance.GetLocalPlayerTeamId(SingletonMono<DeckProxy>.instance.GetLocalDecks()[1].captainInvId), true);
    }

    public void StopCaptainChant(SceneManager.SceneName nextSceneName)
    {
        switch(nextSceneName)
        {
            case SceneManager.SceneName.JuegoMatch:
            case SceneManager.SceneName.MatchSetting:
            case SceneManager.SceneName.TeamDeck:
            case SceneManager.SceneName.DebugMatch:
                break;
            default:
                SoundManager.instance.StopChant();
                break;
        }
    }

    //Special shadow x and y positions for player-club deck view, get shadow based on background type
    private Vector2 GetShadowPosition(Vector2 playerTransformPosition)
    {
        float shadowY = 0.0f;

        if (PlayerItemUtility.IsUserView(options.backgroundType))
        {
            shadowY = playerTransformPosition.y + SHADOW_OFFSET.x;
        }
        else
        {
            shadowY = playerTransformPosition.y + SHADOW_OFFSET.y;
        }

        return new Vector2(playerTransformPosition.x, shadowY);
    }

    //Special shadow x and y positions for player-club deck view
    private Vector2 GetShadowPosition(Transform playerTransform)
    {
        return GetShadowPosition(playerTransform.localPosition);
    }

    private void SpawnLine(Dictionary<int, List<int>> positionIdInfluencesForFormation, Transform deckTransform, Vector2 p1TransformPosition, int p1Position)
    {
        if(positionIdInfluencesForFormation.ContainsKey(p1Position))
        {
            foreach(int influencePosition in positionIdInfluencesForFormation[p1Position])
            {
                Transform p2Transform = deckTransform.FindChild("M" + influencePosition);
                if(p2Transform != null)
                {
                    int p2Position = influencePosition;
                    string name = p1Position + "-" + p2Position;

                    WidgetFormationLine widgetFormationLine = WidgetFormationLine.Create(deckTransform, new WidgetFormationLine.Options
                    {
                        name = name,
                        p1 = GetShadowPosition(p1TransformPosition),
                        p2 = GetShadowPosition(p2Transform)
                    });

                    //If a player is on the field and is locked then we need to set the icon to be
                    //is limited
                    widgetFormationLine.SetLineState(SingletonMono<DeckProxy>.instance
                        .IsLimitedPlayer(currentDeck, playersByInventoryId, p1Position),
                        SingletonMono<DeckProxy>.instance
                        .IsLimitedPlayer(currentDeck, playersByInventoryId, p2Position), name);

                    widgetFormationLines.Add(name, widgetFormationLine);
                }
            }
        }
    }

    private void SpawnShadow(int deckId, Transform playerTransform, Vector2 transformPosition, int positionId, Color color)
    {
        string positionName = SingletonMono<PlayerProxy>.instance.GetPositionShortName(positionId);

        Transform playerPositionShadow = SpawnPoolUtility.SpawnUI("MainUIPool", positionColorPrefab, playerTransform.parent);
        playerPositionShadow.name = "shadow-" + positionId;
        playerPositionShadow.localPosition = transformPosition;
        playerPositionShadow.localScale = playerTransform.localScale;

        if (!playerItemPositionColors.ContainsKey(deckId))
            playerItemPositionColors.Add(deckId, new List<Transform>());

        playerItemPositionColors[deckId].Add(playerPositionShadow);

        playerPositionShadow.FindChild("Position").GetComponent<UILabel>().color = color;

        for (int i = 1; i <= 4; i++)
        {
            playerPositionShadow.FindChild("Color/Anim/Circle" + i).GetComponent<UISprite>().color = color;
        }

        playerPositionShadow.FindChild("Position").GetComponent<UILabel>().text = positionName;
    }

    private void OnDestroy()
    {
        ResetDragDropDisabled();
    }

    private void ClearSpawnedItems()
    {
        SpawnPoolUtility.DespawnItems(m_playerItemFlats);

        SpawnPoolUtility.DespawnItems(m_emptyPlayerItemFlats);

        foreach (var colorPair in playerItemPositionColors)
        {
            SpawnPoolUtility.DespawnUIItems("MainUIPool", colorPair.Value);
        }
    }

    private PlayerItemFlat SpawnPlayerItemFlat(Transform parent, FOX3api.Player player)
    {
        PlayerItemFlat playerItemFlat = PlayerItemFlat.Spawn(parent, player);

        playerItemFlat.SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBest, false);
        playerItemFlat.SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBad, false);
        playerItemFlat.SetCaptainIconEnable(false);

        if (player.IsPlayerValid())
            m_playerItemFlats.Add(playerItemFlat);
        else
            m_emptyPlayerItemFlats.Add(playerItemFlat);

        playerItemFlat.SetActive(false);

        return playerItemFlat;
    }

    #endregion

    IEnumerator LoadPlayerItemsAndPreRender()
    {
        m_playerItemsToLoad.Clear();

        for (int i = 0; i < decks.Count; i++)
        {
            const int ZERO_BASED_OFFSET = 1;
            var deckId = i + ZERO_BASED_OFFSET;
            FOX3api.Deck deck = decks[deckId];

            AddPlayerItemsToLoad(deck.playersInvIdToPositions.Keys);
            AddPlayerItemsToLoad(deck.substitutesByInvId);
        }

        var flattenerEnumerator = m_playerItemFlatTextures.Flatten(m_playerItemsToLoad);

        while (flattenerEnumerator.MoveNext())
        {
            yield return null;
        }

        SetVisible(true);
        SetupPlayerItemFlats();

        CreatePlayerList();

        EnableAllButtons();

        CommMarkPanel.instance.SetDisp(false);

        isWidgetLoaded = true;
    }

    private void SetupPlayerItemFlats()
    {
        m_playerItemFlatTextures.ApplyTexUVs(m_playerItemFlats);

        if (!isReserveRefreshed && !isFormationMode)
        {
            for (var enumerator = m_playerItemFlats.GetEnumerator(); enumerator.MoveNext(); )
            {
                var playerItemFlat = enumerator.Current;

                playerItemFlat.SetActive(true);
            }
        }
    }

    private void SetupDragDropPlayer(BasePlayerItem playerItem)
    {
        //Enable drag-drop and pressed callback
        if(options.isEditable)
        {
            playerItem.SetupDragDropPlayer(DragEventDelegate, SwapEventDelegate, PressEventDrag);
            playerItem.GetDragDropComponent().enabled = !isFormationMode;
            playerItem.SetTapCallback(PressEventTap);
        }
        else
        {
            playerItem.GetDragDropComponent().enabled = false;
            playerItem.SetTapCallback(null);
        }
    }

    void AddPlayerItemsToLoad(IEnumerable<int> collection)
    {
        var enumerator = collection.GetEnumerator();

        var fauxForeach = enumerator as IEnumerator;
        while (fauxForeach.MoveNext())
        {
            var inventoryID = enumerator.Current;

            if (inventoryID <= -1)
                continue;

            FOX3api.Player player = playersByInventoryId[inventoryID];

            if(!m_playerItemsToLoad.Contains(player))
            {
                m_playerItemsToLoad.Add(player);
            }
        }
    }

    private string GetMainObjectName(int formationId, int position)
    {
        return "Main-" + formationId + "-" + position;
    }

    /// Negative inv id's denote invalid players and prompt blank player icons when spawning
	void SpawnPlayerItemFlatsInDeck(FOX3api.Deck deck, Transform deckTransform, bool isAnimateNewFormation)
    {
        ProfilerUtility.BeginSample("LoadPlayersInDeck: deckId=" + deck.deckId);
        SetCurrentPlayersInDeck(deck);

        Dictionary<int, PlayerIconExtensionData> extensionData = options.matchResultPlayerData;
        bool isEnableAnimation = isAnimateNewFormation;

        Dictionary<int, List<int>> positionIdInfluencesForFormation =
            SingletonMono<DeckProxy>.instance.GetPositionIdInfluencesForFormation(deck.formationId);
        
        widgetFormationLines = new Dictionary<string, WidgetFormationLine>();

        foreach (int inventoryId in playersInvIdToPositions.Keys)
        {
            int playerPos = playersInvIdToPositions[inventoryId];

            Transform playerTransform = deckTransform.FindChild("M" + playerPos);
            DebugUtils.Assert(playerTransform != null, "formation" + deck.formationId + " doesn't contain position " + playerPos, DebugUtils.Hockey.SEND_ALWAYS);

            GameObject mGameObject = playerTransform.gameObject;
            GameObject mRendererGo = mGameObject.transform.GetChild(0).gameObject;
            Vector2 transformScale = mRendererGo.GetComponent<UISprite>().localSize;

            FOX3api.Player playerRec = inventoryId > -1 ? playersByInventoryId[inventoryId] : PlayerExtensions.EmptyPlayer(inventoryId);

            BasePlayerItem playerItem = SpawnPlayerItemFlat(deckTransform, playerRec);
            SingletonMono<TutorialHelper>.instance.SetTutorialDropPlayerItem(playerItem as PlayerItemFlat);

            Transform playerTransform1 = playerItem.transform;

            if(inventoryId == deck.captainInvId)
            {
                SetCaptainPlayerItem(deck.deckId, playerItem);
            }

            playerItem.name = GetMainObjectName(deck.formationId, playerPos);
            playerTransform1.localPosition = mGameObject.transform.localPosition;
            playerItem.Scale = transformScale;

            if(options.isEditable)
            {
                playerItem.SetTapMode(PlayerListWindow.TapMode.DRAG_N_DROP);
            }

            if(options.isLongTappable)
            {
                playerItem.SetTapMode(PlayerListWindow.TapMode.SINGLE_TAP);
            }

            playerItem.Position = playerPos;
            playerItem.InventoryId = inventoryId;
            playerItem.IconSetup = DefaultIconSetup(playerItem.player, playerItem.InventoryId, true);
            playerItem.gameObject.SetActive(isAnimateNewFormation);

            SpawnShadow(deck.deckId, playerTransform1, GetShadowPosition(playerTransform1), playerPos, SingletonMono<PlayerProxy>.instance.GetPositionColor(playerPos));
            SpawnLine(positionIdInfluencesForFormation, deckTransform, playerTransform1.localPosition, playerPos);
            if(extensionData != null && extensionData.ContainsKey(inventoryId))
            {
                playerItem.WithRewardExtension(extensionData[inventoryId]);
            }

            SetupDragDropPlayer(playerItem);
        }

        if(!isEnableAnimation)
        {
            HighlightBadPositions();
            ProfilerUtility.EndSample();
            return;
        }
       
        var subPlayersConfId = substitutesByInvId;
        
        //For substitutes
        int i = 1;
        foreach (var subInvId in subPlayersConfId)
        {
            Transform playerSubTransform = deckTransform.FindChild("S" + i);
            GameObject playerGameObject = playerSubTransform.gameObject;
            GameObject tempGo = playerGameObject.transform.GetChild(0).gameObject;
            Vector2 transformScale = tempGo.GetComponent<UISprite>().localSize;
            FOX3api.Player player = subInvId > -1 ? playersByInventoryId[subInvId] : PlayerExtensions.EmptyPlayer(subInvId);

            PlayerItemFlat playerItem = SpawnPlayerItemFlat(deckTransform, player);

            if(subInvId == deck.captainInvId)
            {
                SetCaptainPlayerItem(deck.deckId, playerItem);
            }

            playerItem.gameObject.SetActive(true);
            playerItem.name = "Sub" + i;
            playerItem.transform.localPosition = playerGameObject.transform.localPosition;
            playerItem.Scale = transformScale;

            if(options.isEditable)
            {
                playerItem.SetTapMode(PlayerListWindow.TapMode.DRAG_N_DROP);
            }

            if(options.isLongTappable)
            {
                playerItem.SetTapMode(PlayerListWindow.TapMode.SINGLE_TAP);
            }

            playerItem.Position = -1;
            playerItem.InventoryId = subInvId;
            playerItem.IconSetup = DefaultIconSetup(playerItem.player, playerItem.InventoryId, false);

            if(extensionData != null && extensionData.ContainsKey(subInvId))
            {
                playerItem.WithRewardExtension(extensionData[subInvId]);
            }

            SetupDragDropPlayer(playerItem);

            DisableSubbedPlayers(playerItem);
            i++;
        }

        HighlightBadPositions();
        ProfilerUtility.EndSample();
    }

    public void PlayPlayerIconExtensionAnimation()
    {
        List<BasePlayerItem> playersInList = GetPlayerItemsInCurrentDeck();
        for (int i = 0, length = playersInList.Count; i < length; i++)
        {
            playersInList[i].PlayExtensionAnimation();
        }
    }

    public void PlayTeamRatingChangeAnimation(int beforeRate, int afterRate, Action completeCallback = null)
    {
        TeamRateChangeAnimation animation = TeamRateChangeAnimation.Create(gameObject);
        animation.PlayOpenAnimation(beforeRate, afterRate, completeCallback);
    }

    public int GetSlotIdForDeckId(int deckId)
    {
        return mapDeckIdToSlotId[deckId];
    }

    public int GetDeckIdForSlotId(int slotId)
    {
        foreach (var pair in mapDeckIdToSlotId)
        {
            int deck = pair.Key;
            int slot = pair.Value;

            if (slot == slotId)
                return deck;
        }

        return -1;
    }

	#region back button
    private void ShowExitDialog()
    {
        var text = SingletonMono<LocalizationProxy>.instance.GetKey("TeamDeck.ExitConfirmTitle");
        var message = SingletonMono<LocalizationProxy>.instance.GetKey("TeamDeck.ExitConfirmBody");
        var leftButtonLabelText = SingletonMono<LocalizationProxy>.instance.GetKey("Common.No");
        var rightButtonLabelText = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");
        var titleForYes = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Yes");

        string titleImageSource = "Normal";
        NormalDialog.InitParam initParam 
            = NormalDialog.InitParam.Create(DialogBase.ButtonType.Two, 
            DialogBase.InitParam.bigSize, text, 
            message, 
            leftButtonLabelText, 
            rightButtonLabelText,
            titleForYes, 
            OnDialogButtonPressed, OnDialogButtonPressed, 
            titleImageSource, 
            false);
        initParam.messagePivot = UIWidget.Pivot.Left;
        NormalDialog.Create(gameObject, initParam, false);
        isYesBackButton = false;
    }
	
	public bool isYesBackButton { get; private set; }
	
    private void OnDialogButtonPressed(object param)
    {
        DialogBase.currentDialog.Close( (object finishParams) => 
        {
            if(param.ToString() == "Right")
            {
                isYesBackButton = true;
                InvokeNextButton();
                isYesBackButton = false;
            }
            else
            {
                if (options.backButtonPressed != null)
                {
                    SingletonMono<DeckProxy>.instance.RestoreLocalDecks();
                    options.backButtonPressed.Invoke(param);
                }
            }
        });
    }
    #endregion

    #region back+next
    public FOX3api.DeckChangeInDto GetCurrentDeckChangeDto(int deckId)
    {
        List<FOX3api.DeckChangeInDto> changedDecks = ChangedDeckInDto();
        for(int i = 0; i < changedDecks.Count; i++)
        {
            if(changedDecks[i].deckId == deckId)
            {
                return changedDecks[i];
            }
        }

        return null;
    }

    private List<FOX3api.DeckChangeInDto> ChangedDeckInDto()
    {
        List<FOX3api.DeckChangeInDto> deckChangeInDto = new List<FOX3api.DeckChangeInDto>();

        List<int> changedDecks = new List<int>();

        if(options.isEditable)
            changedDecks = SingletonMono<DeckProxy>.instance.LocallyChangedDecks(decks);
        else
            changedDecks.Add(GetCurrentDeckId());
        

        changedDecks.ForEach((changed) =>
        {
            FOX3api.Deck changedDeck = decks.ContainsKey(changed) ? decks[changed] : currentDeck;
            FOX3api.DeckChangeInDto deck = new FOX3api.DeckChangeInDto();
            deck.deckId = changedDeck.deckId;
            deck.captainInvId = changedDeck.captainInvId;
            deck.formationId = changedDeck.formationId;
            deck.playersInvIdToPositions = changedDeck.playersInvIdToPositions;
            deck.substitutesByInvId = changedDeck.substitutesByInvId;
            deck.type = changedDeck.optimizationType;
            deck.deckName = changedDeck.deckName;
            deckChangeInDto.Add(deck);
        });

        return deckChangeInDto;
    }

    public void OnClickBack(object param)
    {
        if(isDisabled) return;

        if(!IsShowExitDialog())
        {
            if (options.backButtonPressed != null)
            {
                RevertLocalDecks();
                options.backButtonPressed.Invoke(param);
            }
        }
    }

    private void RevertLocalDecks()
    {
        if (options.isEditable && !options.isSubstituteMode)
            SingletonMono<DeckProxy>.instance.RestoreLocalDecks();
    }

    private bool IsShowExitDialog()
    {
        if (options.isEditable && 
            !options.isSubstituteMode && 
            SingletonMono<DeckProxy>.instance.HasLocalChange(decks) && 
            !isFormationMode)
        {
            ShowExitDialog();
            return true;
        }
        return false;
    }

    public void DisableAllButtons()
    {
        isDisabled = true;
        SingletonMono<MenuCollisionMask>.instance.On();
    }

    public void EnableAllButtons()
    {
        isDisabled = false;
        SingletonMono<MenuCollisionMask>.instance.Off();
    }

    public void OnClickSubmit(object param)
    {
        if (isDisabled) return;
        InvokeNextButton();

        if(newFormationId > INVALID_FORMATION)
        {
            originalFormationDef = GetConfigFormationDefinition(newFormationId); //get new formation definitions
        }
    }

    void InvokeNextButton()
    {
        if (options.nextButtonPressed != null)
        {
            options.nextButtonPressed.Invoke(ChangedDeckInDto());
        }
    }

	bool isArrowsEnabled()
	{
		return options.isDeckSelectable && decks.Count > 1;
	}
	
    public void OnAutoButtonPressed(object param)
    {
        DisableAllButtons();
        SetDeckSubButtonActive(false);
        if (options.autoButtonPressed != null)
            options.autoButtonPressed.Invoke(null);
    }

    string GetDeckGOName(int deckId)
    {
        string club = PlayerItemUtility.IsUserView(options.backgroundType) ? string.Empty : "OPP";
        string deckGOName = "Deck" + club + deckId.ToString();
        return deckGOName;
    }
    #endregion

    #region formation
    public void ResetFormationPositions()
    {
        OnFormationPressed(originalFormationDef);
        currentDeckTransform.gameObject.SetActive(true);
    }

    private void OnFormationPressed(FOX3api.ConfigFormationDefinition formationDef)
    {
        newFormationId = formationDef.id;
        //Store which player is in formation position to animate back/forth
        //For the new formations that do not have the same positions we should animate from position 1 to X and X to 1, disappearing until new formation shows
       int origFormationId = currentDeck.formationId;

        string formationPath = FormationThumbnail.FormationPaths[formationDef.id - 1];
        GameObject formationPrefab = BundleResource.Load<GameObject>(formationPath);
        Transform instance = SpawnPoolUtility.SpawnUI("MainUIPool", formationPrefab, currentDeckTransform.parent.parent); //Always spawn new formation on top
        GameObject newFormationGO = instance.gameObject;
        newFormationGO.transform.localPosition = new Vector2(0, 0);

        Transform areaTransform1 = newFormationGO.transform.FindChild("Area1");
        newFormationGO.name = currentDeckTransform.parent.name;

        //Renderer moved to placeholder
        for (int i = 1; i <= NUM_SUBS; i++)
        {
            GameObject subRendererGO = currentDeckTransform.FindChild("Sub" + i).gameObject;
            subRendererGO.transform.parent = areaTransform1.transform;
            NGUITools.MarkParentAsChanged(subRendererGO);
        }

        playerInvIdToOriginalPosition = new Dictionary<int, Vector2>();
        playerInvIdToOriginalPositionId = new Dictionary<int, int>();
        //Spawn new deck starting here, but first get the old deck's locations and apply them to the new deck
        foreach (var pair in playersInvIdToPositions)
        {
            int inventoryId = pair.Key;
            int playerPosition = pair.Value;
            Transform playerTransform = currentDeckTransform.FindChild(GetMainObjectName(currentDeck.formationId, playerPosition));

            playerInvIdToOriginalPosition.Add(inventoryId, new Vector2(playerTransform.localPosition.x, playerTransform.localPosition.y));
            playerInvIdToOriginalPositionId.Add(inventoryId, playerPosition);
        }

        SpawnPoolUtility.DespawnUIItems("MainUIPool", playerItemPositionColors[GetCurrentDeckId()]);

        Transform oldDeckTransform = currentDeckTransform;
        currentDeckTransform = areaTransform1;

        //Set new deck formation, formation ids start at 1
        int deckId = decks.Count > 1 ? GetCurrentDeckId() : INITIAL_DECK;
        decks[deckId] = SingletonMono<DeckProxy>.instance.UpdateFormationIdsInLocalDeck(decks[deckId],
            formationDef.id, currentDeck.tactic);
        currentDeck = decks[deckId];

        SetCurrentPlayersInDeck(currentDeck);
        SetCurrentDeckText(false);

        //New deck doesn't have a game object until after we have been working with the generic Transform,
        //We need to add children one by one as we iterate over the list backwards

        int childCount = oldDeckTransform.childCount;
        for (int i = childCount - 1; i >= 0; --i)
        {
            PlayerItemFlat oldItem = oldDeckTransform.GetChild(i).GetComponent<PlayerItemFlat>();
            if(m_playerItemFlats.Contains(oldItem))
            {
                oldItem.transform.parent = currentDeckTransform;
                oldItem.Position = currentDeck.playersInvIdToPositions[oldItem.InventoryId];
                NGUITools.MarkParentAsChanged(oldItem.gameObject);
            }
        }

        //Re-add empty now at the end of the parent transform
        empty.transform.parent = currentDeckTransform;
        
        //We are done working with new transform, so update the reference, and spawn the prefab back
        deckTransforms[currentDeckTab - 1] = currentDeckTransform;

        SpawnPoolUtility.DespawnUI("MainUIPool", oldDeckTransform.parent);
        oldDeckTransform = null;

        UpdateSubs(null, null);
        HighlightBadPositions();

        AnimateNewFormation(origFormationId);

        isFormationChangeAnimating = true;
        Invoke("ResetFormationAnimateFlag", FORMATION_ANIMATE_TIME);
    }

    void ResetFormationAnimateFlag()
    {
        isFormationChangeAnimating = false;
    }
    
    void AnimateNewFormation(int oldFormationId)
    {
        RemoveLines();
        widgetFormationLines = new Dictionary<string, WidgetFormationLine>();

        //First spawn the positions from last deck to the new deck, then re-arrange the positions
        foreach (var pair in playersInvIdToPositions)
        {
            int inventoryId = pair.Key;
            int oldPosition = playerInvIdToOriginalPositionId[inventoryId]; //get the deck's starting positions (enter position key)
            int newPosition = pair.Value; //get the deck's new positions (exit position key = new positions)

            string oldName = GetMainObjectName(oldFormationId, oldPosition);
            string newName = GetMainObjectName(currentDeck.formationId, newPosition);
            Transform playerTransform = currentDeckTransform.FindChild(oldName);
           
            playerTransform.name = newName;
            Transform finalTransform = currentDeckTransform.FindChild("M" + newPosition);
            playerTransform.gameObject.SetActive(true);

            Vector2 vec = new Vector2(finalTransform.localPosition.x, finalTransform.localPosition.y);
			
            playerTransform.localPosition = playerInvIdToOriginalPosition[inventoryId];

            playerTransform.gameObject.SetActive(true);

            tweenFromTo(playerTransform, playerInvIdToOriginalPosition[inventoryId], vec);
            SpawnShadow(currentDeck.deckId, playerTransform, GetShadowPosition(finalTransform), newPosition, SingletonMono<PlayerProxy>.instance.GetPositionColor(newPosition));
            Dictionary<int, List<int>> posIdInfluences = SingletonMono<DeckProxy>.instance.GetPositionIdInfluencesForFormation(currentDeck.formationId);
            SpawnLine(posIdInfluences, currentDeckTransform, vec, newPosition);
        }
    }

    void tweenFromTo(Transform trans, Vector2 fromPos, Vector2 toPos)
    {
        if(fromPos == toPos) return;

        TweenPosition tweenPosition = trans.gameObject.TryAddComponent<TweenPosition>();
        tweenPosition.from = fromPos;
        tweenPosition.to = toPos;
        tweenPosition.duration = FORMATION_ANIMATE_TIME;
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();
    }

    void tweenUpDown(Transform trans, float byY)
    {
        TweenPosition tweenPosition = trans.gameObject.TryAddComponent<TweenPosition>();
        tweenPosition.from = trans.localPosition;
        tweenPosition.to = new Vector2(trans.localPosition.x, trans.localPosition.y + byY);
        tweenPosition.duration = FOOTER_ANIMATE_TIME;

        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();
    }

    public HashSet<PlayerItemFlat> GetPlayerItemsInWidget()
    {
        return m_playerItemFlats;
    }

    public void OnClickFormation(object param)
    {
        if(isFormationModeAnimating || isFormationChangeAnimating || !options.isEditable)
            return;

        isFormationMode = !isFormationMode;
        isFormationModeAnimating = true;

        float multiplier = isFormationMode ? -1 : 1;

        if(!options.isSubstituteMode)
        {
            SetDeckSubButtonActive(false);
            SimpleSpriteButton simpleSpriteButton = buttonDeck.GetComponent<SimpleSpriteButton>();
            if(simpleSpriteButton != null) simpleSpriteButton.SetEnable(!isFormationMode);
        }

        List<BasePlayerItem> playersInCurrentDeck = GetPlayerItemsInCurrentDeck();
        foreach(BasePlayerItem playerItem in playersInCurrentDeck)
        {
            PlayerItemDragDrop dragDrop = playerItem.GetDragDropComponent();
            if(dragDrop != null)
            {
                dragDrop.enabled = !isFormationMode;
            }
        }

        bool isMiddleActive = !isFormationMode && options.middleButtonPressed != null;
        if(!isMiddleActive)
        {
            SetMiddleActive(false);
        }

        //Disabling them but still seeing them would make them not clickable, enable anyway
        if(!widgetTeamFormation.gameObject.activeSelf)
            widgetTeamFormation.gameObject.SetActive(true);

        tweenUpDown(subsArea, 500f * multiplier);
        tweenUpDown(widgetTeamFormation.transform, 500f * multiplier * (-1));

        buttonAuto.gameObject.SetActive(!isFormationMode && !options.isSubstituteMode);

        StartCoroutine(ShowHideBottonPlayers());
    }

    IEnumerator ShowHideBottonPlayers()
    {
        if(isFormationMode)
        {
            //Formation mode, hide players
            for(int sub = 1; sub <= NUM_SUBS; sub++)
            {
                Transform subTransform = currentDeckTransform.FindChild("Sub" + sub);
                subTransform.gameObject.SetActive(false);
            }
        }
        yield return new WaitForSeconds(FOOTER_ANIMATE_TIME);
        {
            for(int sub = 1; sub <= NUM_SUBS; sub++)
            {
                Transform subTransform = currentDeckTransform.FindChild("Sub" + sub);
                subTransform.gameObject.SetActive(!isFormationMode);
                if(!isFormationMode && options.isSubstituteMode)
                {
                    DisableSubbedPlayers(subTransform.GetComponent<PlayerItemFlat>());
                }
            }

            bool isMiddleActive = !isFormationMode && options.middleButtonPressed != null;
            if(isMiddleActive)
            {
                SetMiddleActive(true);
            }
        }

        isFormationModeAnimating = false;
    }

    void SetMiddleActive(bool isActive)
    {
        var goToAnimate = widgetCommonFooter.GetMiddleButtonWidget().transform.parent.gameObject;
        goToAnimate.SetActive(isActive);
    }
    #endregion
    #region player drag drop
    void ToggleEmptyPlayer(bool isEmptyPlayer)
    {
        if(currentDragPlayer == null)
            return;

        BasePlayerItem currentDragPlayerCache = currentDragPlayer;
        if(isEmptyPlayer)
        {
            empty.transform.parent = currentDragPlayer.transform.parent;

            DisablePlayersCheck(currentDragPlayerCache);

            Transform playerToHide = currentDeckTransform.FindChild(currentDragPlayer.name);
            if(playerToHide != null)
            {
                playerToHide.gameObject.SetActive(false);
                HighlightGoodPositions(currentDragPlayerCache);
            }

            if(empty != null)
            {
                empty.transform.localScale = new Vector2(0.8f, 0.8f);
                empty.transform.localPosition = currentDragPlayer.transform.localPosition;
                empty.SetActive(!isReserveOpen);
            }
        }
        else
        {
            currentDragPlayer.transform.localScale = new Vector2(1, 1);
            currentDragPlayerCache.Scale = currentDragPlayerCache.Scale;
            EnablePlayers();
            empty.SetActive(false);
        }
    }

    private IEnumerator OnDragBegin(PlayerItemDragDrop.DragData dragData)
    {
        ProfilerUtility.BeginSample("OnDragBegin - 1");
        currentDragPlayer = dragData.currentPlayerItem;
        SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode();

        ToggleEmptyPlayer(true);

        var isFromReserve = isReserveOpen;
        if(isReserveOpen) ToggleReserveOpen();
        ProfilerUtility.EndSample();
        yield return new WaitForSeconds(DRAG_PROCESS_TIME);
        ProfilerUtility.BeginSample("OnDragBegin - 2");
        if(isPlayerDragBeginning)
        {
            isDeckStatsReset = false;
            widgetDeckHeader.ShowCompPlayer(true, currentDragPlayer);
            if(isFromReserve) HighlightGoodPositions(currentDragPlayer);
            isPlayerDragBeginning = false;
        }
        ProfilerUtility.EndSample();
    }

    void DragEventDelegate(PlayerItemDragDrop.DragData dragData)
    {
        ProfilerUtility.BeginSample("DragEventDelegate");

        switch(dragData.draggingAction)
        {
            case PlayerItemDragDrop.DragOperation.DRAG_BEGIN:
            isPlayerDragBeginning = true;
                base.StartCoroutine(OnDragBegin(dragData));
                SetFooterButtonsEnabled(false);
                break;
            case PlayerItemDragDrop.DragOperation.DRAG_MOVE:
                if(!isPlayerDragBeginning){ FindComparePlayer(dragData); }
                break;
            case PlayerItemDragDrop.DragOperation.DRAG_END:
                DisableAllButtons();
                Invoke("EnableAllButtons", RESIZE_DRAG_DELAY_TIME);
                SetFooterButtonsEnabled(true);
                isPlayerDragBeginning = false;
                widgetDeckHeader.SetCompPlayerVisible(true, false);
                ToggleEmptyPlayer(false);

                Transform playerListTransform = transform.parent.parent.FindChild("PlayerListItem");

                if(playerListTransform != null)
                {
                    Destroy(playerListTransform.gameObject);
                }

                if(scenePlayerList != null && !isReserveRefreshed)
                {
                    scenePlayerList.RecreatePlayerList(SingletonMono<PlayerProxy>.instance.GetLocalPlayersNotInDeck(currentDeck));
                }

                UpdateSubs(null, null);

                CheckCurrentDeckValidity();

                break;
        }

        if(options.DragEventDelegate != null)
            options.DragEventDelegate.Invoke(dragData);

        ProfilerUtility.EndSample();
    }

    void UpdateSubTurns()
    {
        if (!options.isSubstituteMode)
            return;
			
        int turns = SingletonMono<MatchSummaryProxy>.instance.GetRemainingSubstitutions();
        SimpleButtonUtility.SetLabelText(subInfoDisplay, SingletonMono<LocalizationProxy>.instance.GetKey("WidgetTeamDeck.SubInfo", turns.ToString()));
    }

    void DisableSubbedPlayers(PlayerItemFlat subPlayerItem)
    {
        if(!options.isSubstituteMode) return;

        bool isSubsAvailable = SingletonMono<MatchSummaryProxy>.instance.IsSubsAvailable();
        bool isPlayerSubbed = SingletonMono<MatchSummaryProxy>.instance.IsPlayerSubbed(subPlayerItem.InventoryId);
        
        if(!isSubsAvailable || isPlayerSubbed)
        {
            PlayerItemSpecialIconSetup iconSetup = DefaultIconSetup(subPlayerItem.player, subPlayerItem.InventoryId, false);
            iconSetup.isPositionLock = isPlayerSubbed;
            subPlayerItem.IconSetup = iconSetup;
            subPlayerItem.EnablePlayerItem(false);
        }
    }

    PlayerItemSpecialIconSetup DefaultIconSetup(FOX3api.Player player, int inventoryID, bool isMainPlayer)
    {
        PlayerItemSpecialIconSetup iconSetup = new PlayerItemSpecialIconSetup();

        PlayerItemSpecialIconSetup draftIconSetup = iconSetup;
        draftIconSetup.isPositionLock = false;
        draftIconSetup.isMatchIn = false;
        draftIconSetup.isMatchOut = false;
        draftIconSetup.isPlayerShadow = isMainPlayer;
        draftIconSetup.isVisibleStamina = true;
        draftIconSetup.staminaPercentage = GetStaminaPercentage(inventoryID);
        draftIconSetup.backgroundType = options.backgroundType;

        iconSetup = draftIconSetup;
        if(!options.isHideBonusEffects)
        {
            iconSetup.boostStatus = PlayerExtensions.IsBoosted(player) ? PlayerItemEnums.BoostStatus.ENABLED
                    : PlayerItemEnums.BoostStatus.DISABLED;

            iconSetup.bonusClubStatus = SingletonMono<DeckProxy>.instance.GetClubBonusEventTypeForPlayerInDeck(currentDeck, player);
            iconSetup.bonusLeagueStatus = SingletonMono<DeckProxy>.instance.GetLeagueBonusEventTypeForPlayerInDeck(currentDeck, player);
            iconSetup.limitedBonusStatus = SingletonMono<DeckProxy>.instance.GetLimitedBonusForPlayerInDeck(player, isMainPlayer);
        }

        return iconSetup;
    }

    int GetStaminaPercentage(int inventoryID)
    {
        if(!options.isSubstituteMode)
        {
            return -1; //No value
        }
        return MatchSummaryProxy.GetRemainingStamina(MatchDef.TeamSide.Player, inventoryID);
    }

    void UpdateSubs(BasePlayerItem playerItemIn, BasePlayerItem playerItemOut)
    {
        if(!options.isSubstituteMode) return;

        var playerChangeData = SingletonMono<MatchSummaryProxy>.instance.PendingPlayerChangeData;

        if(playerItemIn != null && playerItemOut != null)
        {
            playerChangeData = SingletonMono<MatchSummaryProxy>.instance.UpdateSubstitutions(playerItemIn.player, playerItemOut.player);
            bool isPlayerIn = playerChangeData.InPlayerInventoryIds.Contains(playerItemIn.InventoryId);

            PlayerItemSpecialIconSetup iconSetup = DefaultIconSetup(playerItemIn.player, playerItemIn.InventoryId, isPlayerIn);
            iconSetup.isMatchIn = isPlayerIn;
            playerItemIn.IconSetup = iconSetup;

            PlayerItemSpecialIconSetup iconSetupOut = DefaultIconSetup(playerItemOut.player, playerItemOut.InventoryId, false);
            iconSetupOut.isMatchOut = playerChangeData.OutPlayerInventoryIds.Contains(playerItemOut.InventoryId);
            playerItemOut.IconSetup = iconSetupOut;
        }

        List<BasePlayerItem> playersInCurrentDeck = GetPlayerItemsInCurrentDeck();

        foreach (BasePlayerItem playerItem in playersInCurrentDeck)
        {
            PlayerItemSpecialIconSetup iconSetup = DefaultIconSetup(playerItem.player, playerItem.InventoryId, true);

            bool isPlayerSubbed = SingletonMono<MatchSummaryProxy>.instance.IsPlayerSubbed(playerItem.InventoryId);

            if (!isPlayerSubbed)
            {
                iconSetup.isMatchIn = playerChangeData.InPlayerInventoryIds.Contains(playerItem.InventoryId);
                iconSetup.isMatchOut = playerChangeData.OutPlayerInventoryIds.Contains(playerItem.InventoryId);
            }
            else
            {
                iconSetup.isPositionLock = true;
            }

            playerItem.IconSetup = iconSetup;
        }
        bool isSubsAvail = SingletonMono<MatchSummaryProxy>.instance.IsSubsAvailable();

        for (int i = 1; i <= substitutesByInvId.Count; i++)
        {
            Transform playerSubTransform = currentDeckTransform.FindChild("Sub" + i);
            if (playerSubTransform == null) continue;

            BasePlayerItem playerItem = playerSubTransform.GetComponent<BasePlayerItem>();
            bool isEnabled = (!SingletonMono<MatchSummaryProxy>.instance.IsPlayerSubbed(playerItem.InventoryId)) &&
                (isSubsAvail || playerChangeData.OutPlayerInventoryIds.Contains(playerItem.InventoryId));
            playerItem.EnablePlayerItem(isEnabled);
        }

        UpdateSubTurns();
    }

    public void HighlightBadPositions()
    {
        if(!options.isEditable && !options.isForceShowBadIcons) return;

        List<BasePlayerItem> currentDeckPlayerItems = GetPlayerItemsInCurrentDeck();
        foreach(BasePlayerItem playerItem in currentDeckPlayerItems)
        {
            PlayerProxy.PositionStatus playerPositionStatus = SingletonMono<PlayerProxy>.instance.GetPlayerPositionStatus(playerItem.player, playerItem.Position);
            bool enableBadPosition = playerItem.Position != -1 &&
                                      playerPositionStatus == PlayerProxy.PositionStatus.PLAYER_OUT_OF_POSITION;
            playerItem.SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBad, enableBadPosition);
        }
    }

    void ResetHighlightBestPosition()
    {
        foreach (var animBonusRender in ThumbsUpPlayerPositions)
        {
            animBonusRender.enabled = false;
        }
        ThumbsUpPlayerPositions = new List<TweenRotation>();
    }

    void HighlightBestPosition(BasePlayerItem playerItem, bool isEnabled)
    {
        playerItem.SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBest, isEnabled);

        if(!isEnabled) return;

        int position = playersInvIdToPositions[playerItem.player.inventoryId];
        string positionColorAnim = "shadow-" + position + "/Color/Anim"; //Since shadow doesn't exist for sub
        Transform animTransform = playerItem.transform.parent.FindChild(positionColorAnim);
        TweenRotation tween = animTransform.GetComponent<TweenRotation>();

        tween.enabled = true;
        tween.ResetToBeginning();

        ThumbsUpPlayerPositions.Add(tween);
    }

    void HighlightGoodPositions(BasePlayerItem draggingPlayer)
    {
        if(!options.isEditable) return;

        List<BasePlayerItem> currentDeckPlayerItems = GetPlayerItemsInCurrentDeck();
        foreach(BasePlayerItem playerItem in currentDeckPlayerItems)
        {
            PlayerProxy.PositionStatus playerPositionStatus = 
                SingletonMono<PlayerProxy>.instance.GetPlayerPositionStatus(draggingPlayer.player, playerItem.Position);
            bool enableGoodPosition = playerItem.Position != -1 &&
                                      playerItem.Position != draggingPlayer.Position &&
                                      playerPositionStatus == PlayerProxy.PositionStatus.PLAYER_IN_RIGHT_POSITION;

            if(enableGoodPosition)
            {
                playerItem.SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBest, true);
                HighlightBestPosition(playerItem, playerItem.IsPlayerEnabled);
            }
        }
    }

    void DisablePlayersCheck(BasePlayerItem draggedPlayer)
    {
        var playerItems = GetPlayerItemsInCurrentDeck();

        if(options.isSubstituteMode)
        {
            if(SingletonMono<MatchSummaryProxy>.instance.IsPlayerAdded(draggedPlayer.player.inventoryId))
            {
                for(int i = 1; i <= substitutesByInvId.Count; i++)
                {
                    //Always disable all
                    Transform subPlayerTransform = currentDeckTransform.FindChild("Sub" + i);
                    BasePlayerItem playerItem = subPlayerTransform.GetComponent<BasePlayerItem>();
                    playerItem.EnablePlayerItem(false);
                }
            }

            if(draggedPlayer.Position == -1) //if subs is dragged, then highlight remaining subs
            {
                for(int i = 0; i < playerItems.Count; i++)
                {
                    playerItems[i].EnablePlayerItem(!SingletonMono<MatchSummaryProxy>.instance.IsPlayerSubstituted(playerItems[i].player.inventoryId));
                }
            }

            return;
        }

        bool hasPlayersOfSameType = false;

        //Enable & hightlight players of same card type (gold, icon, etc) and name
        int playerDraggedId = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(draggedPlayer.player.id).fifaId;

        if(playerItems.Count < 1)
            return;

        for(int i = 0; i < playerItems.Count; i++)
        {
            if(!playerItems[i].player.IsPlayerValid())
                continue;

            int currentPlayerId = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(playerItems[i].player.id).fifaId;
            if(currentPlayerId == playerDraggedId)
            {
                hasPlayersOfSameType = true;
                break;
            }
        }

        if(hasPlayersOfSameType)
        {
            for(int i = 0; i < playerItems.Count; i++)
            {
                if(!playerItems[i].player.IsPlayerValid())
                    continue;

                int currentPlayerId = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(playerItems[i].player.id).fifaId;

                if(currentPlayerId == playerDraggedId)
                {
                    playerItems[i].EnablePlayerItem(true);
                }
                else
                {
                    playerItems[i].EnablePlayerItem(false);
                }
            }
        }
    }

    void EnablePlayers()
    {
        var playerItems = GetPlayerItemsInCurrentDeck();
        if(playerItems.Count < 1)
            return;

        for(int i = 0; i < playerItems.Count; i++)
        {
            playerItems[i].EnablePlayerItem(true);
            HighlightBestPosition(playerItems[i], false);
        }
        ResetHighlightBestPosition();
        HighlightBadPositions();
    }

    void SwapEventDelegate(PlayerItemDragDrop.SwapData swapData)
    {
        ProfilerUtility.BeginSample("SwapEventDelegate");
        
        DebugUtils.Log("SWAPPING! " + swapData.playerItem1.InventoryId + " " + swapData.playerItem2.InventoryId + " " +
            swapData.playerItem1.gameObject.name + " " + swapData.playerItem2.gameObject.name, DebugUtils.Hockey.SEND_NEVER);

        //Just a check in case drag happens with empty player which would be null in data, it shouldn't go through, should be disabled
        if((swapData.playerItem1.InventoryId == 0) || (swapData.playerItem2.InventoryId == 0) ||
            (swapData.playerItem1.player == null) || (swapData.playerItem2.player == null))
        {
            DebugUtils.LogWarning("drag with empty player, ignoring", DebugUtils.Hockey.SEND_NEVER);
            return;
        }

        widgetDeckHeader.SetCompPlayerVisible(false, false);

        int deckPlayerInvId = 0;
        int deckPlayer2InvId = 0;
        int deckSubPlayerInvId = 0;
        int deckSubPlayer2InvId = 0;

        foreach (var pair in playersInvIdToPositions)
        {
            DebugUtils.Assert(pair.Value > -1, "main positions must be greater than or equal to 0", DebugUtils.Hockey.SEND_ALWAYS);

            //Sanity check
            DebugUtils.Assert(pair.Key != 0, "main ids must be greater than 0", DebugUtils.Hockey.SEND_ALWAYS);

            if (pair.Key == swapData.playerItem1.InventoryId)
            {
                deckPlayerInvId = pair.Key;
            }
            else if (pair.Key == swapData.playerItem2.InventoryId)
            {
                deckPlayer2InvId = pair.Key;
            }
        }

        var findAvailableJugadorSubs = substitutesByInvId;

        foreach (var jugadorSub in findAvailableJugadorSubs)
        {
            if(jugadorSub == swapData.playerItem1.InventoryId)
            {
                deckSubPlayerInvId = jugadorSub;
            }
            else if(jugadorSub == swapData.playerItem2.InventoryId)
            {
                deckSubPlayer2InvId = jugadorSub;
            }
        }

        bool validDrag1 = deckPlayerInvId == 0 || deckSubPlayerInvId == 0;
        bool validDrag2 = deckPlayer2InvId == 0 || deckSubPlayer2InvId == 0;
        bool validDragBoth = deckPlayer2InvId != 0 || deckSubPlayer2InvId != 0;

        DebugUtils.Assert(validDrag1, "player 1 and sub player 1 both exist?", DebugUtils.Hockey.SEND_ALWAYS);
        DebugUtils.Assert(validDrag2, "player 2 and sub player 2 both exist?", DebugUtils.Hockey.SEND_ALWAYS);

        if (!validDrag1 || !validDrag2 || !validDragBoth)
            return;

        FOX3api.Deck deck = SingletonMono<DeckProxy>.instance.DeckAfterSwap(currentDeck, swapData.playerItem1.player, swapData.playerItem1.Position, swapData.playerItem2.player, swapData.playerItem2.Position, swapData.isFromPlayerList);

        if (!swapData.isFromPlayerList)
        {
            string tempName = swapData.playerItem1.gameObject.name;
            swapData.playerItem1.gameObject.name = swapData.playerItem2.gameObject.name;
            swapData.playerItem2.gameObject.name = tempName;
        }
        else
        {
            Destroy(swapData.playerItem2.gameObject); //will be re-spawned since it's a list item
        }

        bool isInvalidPlayer = swapData.playerItem1.player.IsPlayerValid() == false
        || swapData.playerItem2.player.IsPlayerValid() == false;

        if (deckPlayerInvId != 0)
        {
            //If it was a swap inside deck
            if (deckPlayer2InvId != 0)
            {
                int pos1 = playersInvIdToPositions[deckPlayerInvId];
                int pos2 = playersInvIdToPositions[deckPlayer2InvId];

                playersInvIdToPositions.Remove(deckPlayerInvId);
                playersInvIdToPositions.Add(deckPlayerInvId, pos2);
                playersInvIdToPositions.Remove(deckPlayer2InvId);
                playersInvIdToPositions.Add(deckPlayer2InvId, pos1); //Don't forget to put the old value here

                swapData.playerItem1.Position = pos2;
                swapData.playerItem2.Position = pos1;
            }
            //If it was a particular player from deck to subs and viceversa
            else
            {
                int pos1 = playersInvIdToPositions[deckPlayerInvId];

                playersInvIdToPositions.Remove(deckPlayerInvId);
                playersInvIdToPositions.Add(deckSubPlayer2InvId, pos1); //Asign main player new sub position

                int i = substitutesByInvId.IndexOf(deckSubPlayer2InvId);
                substitutesByInvId.RemoveAt(i);
                substitutesByInvId.Insert(i, swapData.playerItem1.InventoryId);

                if (currentDeck.captainInvId == deckPlayerInvId)
                {
                    SetCaptainPlayerItem(currentDeck.deckId, swapData.playerItem2);
                }

                swapData.playerItem1.Position = -1;
                swapData.playerItem2.Position = pos1;

                UpdateSubs(swapData.playerItem2, swapData.playerItem1);
            }
        }
        else if(swapData.isFromPlayerList)
        {
            //This happens only when its dragged from player list
            int playerSubId = deckPlayer2InvId == 0 ? deckSubPlayer2InvId : deckPlayer2InvId;

            if (deckPlayer2InvId != 0)
            {
                int pos1 = playersInvIdToPositions[deckPlayer2InvId];

                playersInvIdToPositions.Remove(deckPlayer2InvId);
                playersInvIdToPositions.Add(swapData.playerItem1.InventoryId, pos1);

                swapData.playerItem1.Position = swapData.playerItem2.Position;
            }
            else
            {
                int i = substitutesByInvId.IndexOf(deckSubPlayer2InvId);
                substitutesByInvId.RemoveAt(i);
                substitutesByInvId.Insert(i, swapData.playerItem1.InventoryId);
            }

            if (currentDeck.captainInvId == playerSubId)
            {
                SetCaptainPlayerItem(currentDeck.deckId, swapData.playerItem1);
            }
        }
        else if(deckPlayer2InvId != 0)
        {
            int pos2 = playersInvIdToPositions[deckPlayer2InvId];
            
            playersInvIdToPositions.Remove(deckPlayer2InvId);
            playersInvIdToPositions.Add(deckSubPlayerInvId, pos2);

            int i = substitutesByInvId.IndexOf(deckSubPlayerInvId);
            substitutesByInvId.RemoveAt(i);
            substitutesByInvId.Insert(i, swapData.playerItem2.InventoryId);

            if (currentDeck.captainInvId == deckPlayer2InvId)
            {
                SetCaptainPlayerItem(currentDeck.deckId, swapData.playerItem1);
            }

            swapData.playerItem1.Position = pos2;
            swapData.playerItem2.Position = -1;

            UpdateSubs(swapData.playerItem1, swapData.playerItem2);
        }
        else
        {
            //If it was a 2 player substitute swap
            int indexOf1 = substitutesByInvId.IndexOf(swapData.playerItem1.InventoryId);
            int indexOf2 = substitutesByInvId.IndexOf(swapData.playerItem2.InventoryId);

            substitutesByInvId.RemoveAt(indexOf1);
            substitutesByInvId.Insert(indexOf1, swapData.playerItem2.InventoryId);
            substitutesByInvId.RemoveAt(indexOf2);
            substitutesByInvId.Insert(indexOf2, swapData.playerItem1.InventoryId);
        }

        int deckId = currentDeck.deckId;
        int captainId = currentDeck.captainInvId;
        currentDeck = deck;
        decks[deckId] = deck;
        currentDeck.playersInvIdToPositions = playersInvIdToPositions;
        currentDeck.substitutesByInvId = substitutesByInvId;
        currentDeck.captainInvId = captainId;

        currentDeck.optimizationType = FOX3api.OptimizationType.Manual;
        widgetDeckHeader.SetAutoDeckText(currentDeck.optimizationType);

        if(swapData.isFromPlayerList)
        {
            scenePlayerList.RecreatePlayerList(SingletonMono<PlayerProxy>.instance.GetLocalPlayersNotInDeck(currentDeck));
            isReserveRefreshed = true;

            List<FOX3api.DeckChangeInDto> changedDecks = ChangedDeckInDto();
            if(changedDecks.Count > 0)
            {
                List<BasePlayerItem> playersInDeck = GetPlayerItemsInCurrentDeck();
                foreach(BasePlayerItem playerItem in playersInDeck)
                {
                    playerItem.IconSetup = DefaultIconSetup(playerItem.player, playerItem.InventoryId, playerItem.Position != -1);
                }
            }
            isDragFromListSuccess = true;
            DisableAllButtons();

            if(isInvalidPlayer) LoadPlayers(); //Invalid player, respawn
            else StartCoroutine(LoadPlayerItemsAndPreRender());
        }
        else
        {
            swapData.playerItem1.IconSetup = DefaultIconSetup(swapData.playerItem1.player, swapData.playerItem1.InventoryId, swapData.playerItem1.Position != -1);
            swapData.playerItem2.IconSetup = DefaultIconSetup(swapData.playerItem2.player, swapData.playerItem2.InventoryId, swapData.playerItem2.Position != -1);
        }

        ResetChemistryEffects();
        SetCurrentDeckText(false);

        ProfilerUtility.EndSample();
    }

    private void ResetChemistryEffects()
    {
        ProfilerUtility.BeginSample("WidgetTeamDeck.ResetChemistryEffects");
        Dictionary<int, List<int>> positionIdInfluencesForFormation =
            SingletonMono<DeckProxy>.instance.GetPositionIdInfluencesForFormation(currentDeck.formationId);
        
        foreach (int inventoryId in playersInvIdToPositions.Keys)
        {
            int playerPos = playersInvIdToPositions[inventoryId];
            if(positionIdInfluencesForFormation.ContainsKey(playerPos))
            {
                foreach(int influencePosition in positionIdInfluencesForFormation[playerPos])
                {
                    string id = playerPos + "-" + influencePosition;
                    WidgetFormationLine config = widgetFormationLines[id];

                    //If a player is on the field and is locked then we need to set the icon to
                    //be limited
                    config.SetLineState(SingletonMono<DeckProxy>.instance.IsLimitedPlayer(currentDeck, playersByInventoryId, playerPos),
                        SingletonMono<DeckProxy>.instance.IsLimitedPlayer(currentDeck, playersByInventoryId, influencePosition), id);
                }
            }
        }
        ProfilerUtility.EndSample();
    }
    #endregion

    #region playerwindow
    private void PressEvent(BasePlayerItem playerItem)
    {
        if (SingletonMono<TutorialProxy>.instance.IsInTutorial || isReserveOpen)
            return;

        WidgetTeamPlayerWindow.Options options = new WidgetTeamPlayerWindow.Options();
        options.playerItem = playerItem;
        options.buttonPressed = PlayerWindowButtonPressed;
        options.isSubstitutionMode = this.options.isSubstituteMode;
        options.isCaptain = playerItem.InventoryId == currentDeck.captainInvId;
        options.isSubPlayer = substitutesByInvId.Contains(playerItem.InventoryId);

        WidgetTeamPlayerWindow.Create(teamWindow.gameObject, options);
    }

    private void PressEventDrag(PlayerItemDragDrop.PressData pressData)
    {
        PressEvent(pressData.playerItem);
    }

    private void PressEventTap(BasePlayerItem playerItem, PlayerListWindow.TapMode mode)
    {
        //Taps only open the player window in formation mode
        if (!isFormationMode)
            return;

        PressEvent(playerItem);
    }

    private void PlayerWindowButtonPressed(WidgetTeamPlayerWindow.ButtonType buttonType, BasePlayerItem playerItem)
    {
        switch (buttonType)
        {
            case WidgetTeamPlayerWindow.ButtonType.CLOSE:

                break;
            case WidgetTeamPlayerWindow.ButtonType.DETAIL:
                WidgetPlayerListDetail.Create(playerItem.player);
                break;
            case WidgetTeamPlayerWindow.ButtonType.TRAINING:
                options.trainingButtonPressed(playerItem.player);
                break;
            case WidgetTeamPlayerWindow.ButtonType.CAPTAIN:
                SetCaptainPlayerItem(currentDeck.deckId, playerItem);
                break;
        }
    }
    #endregion
    #region deck comparison
    void FindComparePlayer(PlayerItemDragDrop.DragData dragData)
    {
        ProfilerUtility.BeginSample("WidgetTeamDeck.FindComparePlayer");
        Vector2 appliedDragPosition = dragData.position;
        BasePlayerItem dragablePlayer = currentDragPlayer;
        foreach (Transform playerTransform in currentDeckTransform)
        {
            Bounds bounds = new Bounds(playerTransform.position, new Vector3(0.15f, 0.2f));
            BasePlayerItem comparingCandidatePlayer = playerTransform.GetComponent<BasePlayerItem>();

            if(comparingCandidatePlayer != null && comparingCandidatePlayer.IsPlayerEnabled
                    && playerTransform.name != currentDragPlayer.name &&
                bounds.Contains(appliedDragPosition))
            {
                widgetDeckHeader.ShowCompPlayer(false, comparingCandidatePlayer);
                FOX3api.Deck decksToCompare = SingletonMono<DeckProxy>.instance.DeckAfterSwap(currentDeck,
                   dragablePlayer.player, dragablePlayer.Position, comparingCandidatePlayer.player, comparingCandidatePlayer.Position, dragData.isFromPlayerList);

                widgetDeckHeader.CompareDecks(currentDeck, decksToCompare,
                    SingletonMono<DeckProxy>.instance.LocalDeckStats(currentDeck), dragData.isFromPlayerList);

                isDeckStatsReset = false;
                return;
            }

        }
        if(isDeckStatsReset)
        {
            return;
        }

        isDeckStatsReset = true;
        widgetDeckHeader.SetCompPlayerVisible(false, false);
        SetCurrentDeckText(true);
        ProfilerUtility.EndSample();
    }
    #endregion
    #region shared functionality
    List<BasePlayerItem> GetPlayerItemsInCurrentDeck()
    {
        List<BasePlayerItem> playersInList = new List<BasePlayerItem>();
        BasePlayerItem playerItem = null;
        for(int i = 0, length = currentDeckTransform.childCount; i < length; i++)
        {
            playerItem = currentDeckTransform.GetChild(i).GetComponent<BasePlayerItem>();
            if(playerItem != null && playerItem.player != null)
            {
                playersInList.Add(playerItem);
            }   
        }
        return playersInList;
    }

	public void AdjuestDepth(int adjustment)
	{
		NGUITools.AdjustDepth(teamWindow.gameObject, adjustment);
	}
    #endregion
}

#endregion
