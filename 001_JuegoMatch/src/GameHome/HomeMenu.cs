/*
 * Drives the home screen menu: it wires a fixed set of buttons to scene changes, shows their
 * badges and "new" markers, and keeps a swipeable row of the deck's large player cards with a
 * caption for the player in focus. Setup records the caption's starting position once and then
 * calls SetupButtons. SetupButtons sets up every button, rebuilds the player widget and sets the
 * event and league-rank overlays from proxy state. BuildHomeBanners builds or refreshes the top
 * banner separately. IsMenuReady and IsPostLoadReady let the caller wait for the player widget and
 * the banner downloads to finish.
 */
namespace GameHome
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Torravan;

    public class HomeMenu : GameMenuBase
    {
        /// <summary>
        /// MID_FADE_VALUE and BACK_FADE_VALUE are not read in this class.
        /// </summary>
        private const float MID_FADE_VALUE = 0.5f;
        private const float BACK_FADE_VALUE = 0.9f;
        /// <summary>
        /// Badge counts above this value are shown as the fixed string below, so the label never
        /// shows more than three digits.
        /// </summary>
        private const int BADGE_MAX_VALUE = 999;
        private const string BADGE_MAX_VALUE_STR = "999";
        [SerializeField]
        private Transform bigPlayerStartPosition;
        [SerializeField]
        private Transform bigPlayerFinalPosition;
        [SerializeField]
        private Transform playersTransform;
        [SerializeField]
        private UILabel playerName;
        [SerializeField]
        private UISprite mainPosition;
        [SerializeField]
        private UISprite second;
        [SerializeField]
        private GameObject secondSlash;
        [SerializeField]
        private GameObject topBanner;
        [SerializeField]
        private List<GameObject> buttonBanners;
        [SerializeField]
        private GameObject starParent;
        [SerializeField]
        private Transform m_EventsDisabledMask;
        [SerializeField]
        private UILabel m_EventsDisabledLabel;
        [SerializeField]
        private Transform m_MatchButtonEffect;
        [SerializeField]
        private Transform m_LeagueRankMatchDisabledMask;
        [SerializeField]
        private UILabel m_LeagueRankMatchDisabledLabel;
        [SerializeField]
        private UISprite m_LeagueRankMatchPvpIcon;
        [SerializeField]
        private UITexture m_LeagueRankMatchDivisionIcon;
        [SerializeField]
        private Transform m_LeagueRankMatchBadge;
        [SerializeField]
        private UILabel m_LeagueRankMatchBadgeLabel;
        [SerializeField]
        private List<HomeMenuButton> m_menuButtons;
        /// <summary>
        /// The caption's original local position, captured on the first Setup; SetPlayerText moves
        /// the caption back here when a player has a second position.
        /// </summary>
        private Vector3 bigPlayer1stPosition;
        private bool bBigPlayer1stPosition;
        /// <summary>
        /// The buttons that had click handlers attached during the last SetupButtons. It is rebuilt
        /// on each call, and OnEnable resets the scale of each one.
        /// </summary>
        private List<HomeMenuButton> buttonTbl;
        private bool isSlidingPlayers;
        /// <summary>
        /// Cached rarity icon, created on first use in SetPlayerText and reused on later calls.
        /// </summary>
        private WidgetCommonRarityIcon wcri;
        /// <summary>
        /// Player card widget; SetBigPlayers destroys and recreates it, so it is null until Setup
        /// has run.
        /// </summary>
        private MultipleBigPlayerWidget mbpw;
        private LoopBanner bannerWidget;
        public bool bDoNotMove;
        /// <summary>
        /// Banners whose downloads IsPostLoadReady waits on; it holds at most the top banner.
        /// </summary>
        private List<LoopBanner> bannerList;

        /// <summary>
        /// Returns true when the list is null or empty, and skips null entries, so only banners
        /// that are present and not yet downloaded block readiness.
        /// </summary>
        private bool CheckAllBannerDownLoadCompleted()
        {
            if (this.bannerList == null)
            {
                return true;
            }
            for (int i = 0; i < this.bannerList.Count; i++)
            {
                if ((this.bannerList[i] != null) && !this.bannerList[i].IsDownloadCompleted)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Static click handler shared by every menu button. The param is the HomeMenuButton given
        /// at registration, and the current SceneHome is looked up again on each click instead of
        /// being cached.
        /// </summary>
        private static void OnButtonCallBack(object param)
        {
            DebugUtils.Log("HomeMenu::OnButtonCallback", DebugUtils.Hockey.SEND_NEVER);
            GameObject currentGameObject = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();
            SceneHome home = currentGameObject.GetComponent<SceneHome>();
            HomeMenuButton button = (HomeMenuButton) param;
            switch (button.GetButtonType())
            {
                case Buttons.ButtonInfo:
                {
                    home.ShowInformationWebView(0f);
                    break;
                }
                case Buttons.ButtonMenu:
                {
                    home.GotoScene(SceneManager.SceneName.HomeOtherMenu);
                    break;
                }
                case Buttons.ButtonPresent:
                {
                    home.GotoPresentBoxScene();
                    break;
                }
                case Buttons.ButtonFriend:
                {
                    // The friend list mode is set before the scene change, so the Friend scene
                    // opens with Menu mode already in place.
                    SingletonMono<FriendProxy>.instance.friendListMode = FriendProxy.FriendListMode.Menu;
                    home.GotoScene(SceneManager.SceneName.Friend);
                    break;
                }
                case Buttons.ButtonEvent:
                {
                    home.GotoScene(SceneManager.SceneName.EventList);
                    break;
                }
                case Buttons.ButtonMatch:
                {
                    // The match type is stored on the proxy before going to the league select
                    // scene.
                    SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Adventure;
                    home.GotoScene(SceneManager.SceneName.AdventureLeagueSelect);
                    break;
                }
                case Buttons.ButtonLeagueRankMatch:
                {
                    home.OnClickLeagueRankMatch();
                    break;
                }
            }
        }

        /// <summary>
        /// Restores full scale on the buttons registered by the last SetupButtons each time the
        /// menu is re-enabled. A null check covers the case where SetupButtons has not run yet.
        /// </summary>
        private void OnEnable()
        {
            if (this.buttonTbl != null)
            {
                for (int i = 0; i < this.buttonTbl.Count; i++)
                {
                    if (this.buttonTbl[i] != null)
                    {
                        this.buttonTbl[i].GetTransform().localScale = Vector3.one;
                    }
                }
            }
        }

        private void OnPlayerLoadComplete(PlayerItemBig loadedItem)
        {
        }

        private void OnPlayerSwiped(NGUIDetectSwipe.Direction direction, FOX3api.Player player)
        {
            this.SetPlayerText(player);
        }

        private void OnPressedButtonBanner(object param)
        {
            GameObject currentGameObject = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();
            SceneHome home = currentGameObject.GetComponent<SceneHome>();
            home.GotoShopGachaScene();
        }

        private void OnPressedTopBanner(FOX3api.ConfigRedirectType redirectType, object param)
        {
            GameObject currentGameObject = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();
            SceneHome home = currentGameObject.GetComponent<SceneHome>();
            home.ExecFromBannerRedirectType(redirectType, (BannerProperty)param);
        }

        /// <summary>
        /// Press and release both set the label alpha to the same value, so pressing makes no
        /// visible change between the two states.
        /// </summary>
        private static void OnButtonPress(object param)
        {
            HomeMenuButton button = (HomeMenuButton) param;
            button.GetButtonLabel().alpha = 0.9f;
        }

        private static void OnButtonRelease(object param)
        {
            HomeMenuButton button = (HomeMenuButton) param;
            button.GetButtonLabel().alpha = 0.9f;
        }

        public override void Setup()
        {
            ProfilerUtility.BeginSample("HomeMenu.Start");
            // The flag makes sure the position is captured only once, so later Setup calls do not
            // record a position that SetPlayerText has already moved.
            if (!this.bBigPlayer1stPosition)
            {
                this.bigPlayer1stPosition = this.mainPosition.transform.localPosition;
                this.bBigPlayer1stPosition = true;
            }
            this.SetupButtons();
            ProfilerUtility.EndSample();
        }

        /// <summary>
        /// On the first call it builds the banner only when the event proxy returns at least one
        /// property. If none come back, bannerWidget stays null, the next call tries again, and
        /// bannerList becomes a new empty list. Once the widget exists, later calls only call
        /// Resetup on it.
        /// </summary>
        public override void BuildHomeBanners()
        {
            if (this.bannerWidget == null)
            {
                this.bannerList = new List<LoopBanner>();
                LoopBanner.Options options = new LoopBanner.Options();
                options.bannerProperties = SingletonMono<EventProxy>.instance.GetHomeTopBannerSortedList();
                if ((options.bannerProperties != null) && (options.bannerProperties.Count > 0))
                {
                    options.onPressed = new LoopBanner.CallbackOnPressed(this.OnPressedTopBanner);
                    this.bannerWidget = this.topBanner.GetComponent<LoopBanner>();
                    this.bannerWidget.Setup(options);
                    this.bannerList.Add(this.bannerWidget);
                }
            }
            else
            {
                this.bannerWidget.Resetup();
            }
        }

        /// <summary>
        /// Clears the badge and "new" marker on the Info button. It passes a null table so
        /// buttonTbl is left unchanged, though the click handler is still registered through
        /// GetOrCreate.
        /// </summary>
        public void ClearNewsNewButton()
        {
            SetButtonInner(this.GetMenuButton(Buttons.ButtonInfo), 0, false, false, null, false);
        }

        /// <summary>
        /// Looks up the button by the enum's integer value, so m_menuButtons must list its buttons
        /// in enum order (Info at 0 through LeagueRankMatch at 6). A shorter list throws.
        /// </summary>
        private HomeMenuButton GetMenuButton(Buttons button)
        {
            return this.m_menuButtons[((int) button)];
        }

        /// <summary>
        /// Needs Setup to have run first, because mbpw is only created in SetBigPlayers.
        /// </summary>
        public override bool IsMenuReady()
        {
            if (!this.mbpw.IsFinishLoading)
            {
                return false;
            }
            return true;
        }

        public override bool IsPostLoadReady()
        {
            return this.CheckAllBannerDownLoadCompleted();
        }

        /// <summary>
        /// Calls the release handler directly to reset the Event and Match label alpha after
        /// returning to the menu.
        /// </summary>
        public override void ReInitMenu()
        {
            OnButtonRelease(this.GetMenuButton(Buttons.ButtonEvent));
            OnButtonRelease(this.GetMenuButton(Buttons.ButtonMatch));
        }

        private void SetBigPlayers()
        {
            // Destroys any earlier widget so repeated SetupButtons calls do not stack player
            // widgets.
            if (this.mbpw != null)
            {
                UnityEngine.Object.Destroy(this.mbpw.gameObject);
                this.mbpw = null;
            }
            MultipleBigPlayerWidget.Options options;
            options = new MultipleBigPlayerWidget.Options();
            options.players = SingletonMono<PlayerProxy>.instance.GetLocalRegularPlayersInDeck(SingletonMono<MatchProxy>.instance.ChosenDeckId, true);
            options.loadedCallback = new Action<PlayerItemBig>(this.OnPlayerLoadComplete);
            options.playerSwippedCallback = new Action<NGUIDetectSwipe.Direction, FOX3api.Player>(this.OnPlayerSwiped);
            options.swipeBeganCallback = null;
            // Tapping on players is turned off while the tutorial is running.
            options.tapEnabled = !SingletonMono<TutorialProxy>.instance.IsInTutorial;
            options.colorDepth = true;
            // The playersTransform object must have a child named MultiplePlayerParent, or
            // FindChild returns null and this line throws.
            this.mbpw = MultipleBigPlayerWidget.Create(this.playersTransform.FindChild("MultiplePlayerParent").gameObject, options);
        }

        /// <summary>
        /// The badge is shown only for a positive count, and only once the tutorial is finished or
        /// at the TUTORIAL_FINISH_HOME_1 step. For example, num 1500 gives "999", num 42 gives
        /// "42", and num 0 hides the badge.
        /// </summary>
        private static void SetBadge(HomeMenuButton menuButton, int num)
        {
            GameObject activeIcon = menuButton.GetBadge().gameObject;
            UILabel label = menuButton.GetBadgeLabel();
            if ((num > 0) && (SingletonMono<TutorialProxy>.instance.IsTutorialFinished || (SingletonMono<TutorialProxy>.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_1)))
            {
                activeIcon.SetActive(true);
                label.text = (num <= BADGE_MAX_VALUE) ? num.ToString() : BADGE_MAX_VALUE_STR;
            }
            else
            {
                activeIcon.SetActive(false);
            }
        }

        /// <summary>
        /// Applies the badge and "new" state, then attaches the shared click handler, and adds the
        /// button to enabledbuttonTbl when a table is given.
        /// </summary>
        private static void SetButtonInner(HomeMenuButton menuButton, int badge, bool isNew, bool needPushEvent, List<HomeMenuButton> enabledbuttonTbl, bool isSecondaryEffect = false)
        {
            ProfilerUtility.BeginSample("SetButtonInner");
            SetBadge(menuButton, badge);
            SetNewIcon(menuButton, isNew, isSecondaryEffect);
            // When PvP is off, the league rank button gets its disable overlay and returns early.
            // It then gets no click handler and is not added to the table, and EndSample is called
            // before returning to keep the profiler samples paired.
            if (menuButton.GetButtonType() == Buttons.ButtonLeagueRankMatch)
            {
                Transform disable = menuButton.GetDisable();
                if (SingletonMono<PvpLeagueProxy>.instance.IsPvpEnabled())
                {
                    disable.gameObject.SetActive(false);
                }
                else
                {
                    disable.gameObject.SetActive(true);
                    ProfilerUtility.EndSample();
                    return;
                }
            }
            // GetOrCreate passes the button itself as the callback param, and OnButtonCallBack
            // casts it back.
            SimpleSpriteButton sb = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(menuButton.gameObject, new SimpleButtonBase.buttonCallBack(HomeMenu.OnButtonCallBack), menuButton);
            if (needPushEvent)
            {
                sb.SetPressCallback(new SimpleButtonBase.buttonCallBack(HomeMenu.OnButtonPress));
                sb.SetReleaseCallback(new SimpleButtonBase.buttonCallBack(HomeMenu.OnButtonRelease));
            }
            if (enabledbuttonTbl != null)
            {
                enabledbuttonTbl.Add(menuButton);
            }
            ProfilerUtility.EndSample();
        }

        /// <summary>
        /// When isNew is true, exactly one of the two effects is lit: the primary one when
        /// isSecondary is false, the secondary one when it is true. When isNew is false, both
        /// effects are off.
        /// </summary>
        private static void SetNewIcon(HomeMenuButton menuButton, bool isNew, bool isSecondary)
        {
            GameObject newIconObject = menuButton.GetNewIcon().gameObject;
            if (isNew)
            {
                newIconObject.SetActive(true);
                menuButton.SetButtonEffectActive(!isSecondary, false);
                menuButton.SetButtonEffectActive(isSecondary, true);
            }
            else
            {
                newIconObject.SetActive(false);
                menuButton.SetButtonEffectActive(false, false);
                menuButton.SetButtonEffectActive(false, true);
            }
        }

        public void SetupButtons()
        {
            bool leagueLock = PvpLeagueProxy.IsLocked();
            FOX3api.PvpEntryState pvpEntryState = SingletonMono<HomeProxy>.instance.GetPvpEntryState();
            // True for PLAY_OFF, CUP and CLOSED. This flag chooses the secondary effect on the
            // league button and the division icon instead of the PvP icon.
            bool bPlayOffEntry = ((pvpEntryState == FOX3api.PvpEntryState.PLAY_OFF) || (pvpEntryState == FOX3api.PvpEntryState.CUP)) || (pvpEntryState == FOX3api.PvpEntryState.CLOSED);
            this.buttonTbl = new List<HomeMenuButton>();
            SetButtonInner(this.GetMenuButton(Buttons.ButtonInfo), 0, SingletonMono<HomeProxy>.instance.CheckNewHomeNews(), false, this.buttonTbl, false);
            SetButtonInner(this.GetMenuButton(Buttons.ButtonFriend), SingletonMono<HomeProxy>.instance.GetReceiveRequestNum(), false, false, this.buttonTbl, false);
            SetButtonInner(this.GetMenuButton(Buttons.ButtonPresent), SingletonMono<PresentProxy>.instance.GetLocalPresentBoxSize(), false, false, this.buttonTbl, false);
            SetButtonInner(this.GetMenuButton(Buttons.ButtonMenu), SingletonMono<AchievementProxy>.instance.GetLocalAchievementSize(), false, false, this.buttonTbl, false);
            // Here the league button's "new" marker is active only for PROVISIONAL, PLAY_OFF or
            // CUP while unlocked and with PvP on. For example, CUP gives a "new" marker with the
            // secondary effect, PROVISIONAL gives the primary effect, and CLOSED gives no marker.
            bool leagueRankButtonActive = !leagueLock && ((pvpEntryState == FOX3api.PvpEntryState.PROVISIONAL) || (pvpEntryState == FOX3api.PvpEntryState.PLAY_OFF) || (pvpEntryState == FOX3api.PvpEntryState.CUP));
            if (!SingletonMono<PvpLeagueProxy>.instance.IsPvpEnabled())
            {
                leagueRankButtonActive = false;
            }
            SetButtonInner(this.GetMenuButton(Buttons.ButtonEvent), 0, SingletonMono<HomeProxy>.instance.CheckNewEventButton(), false, this.buttonTbl, false);
            SetButtonInner(this.GetMenuButton(Buttons.ButtonMatch), 0, false, false, this.buttonTbl, false);
            // The remaining PvP match count is used as this button's badge number.
            SetButtonInner(this.GetMenuButton(Buttons.ButtonLeagueRankMatch), SingletonMono<HomeProxy>.instance.GetPvpRemainingMatches(), leagueRankButtonActive, false, this.buttonTbl, bPlayOffEntry);
            this.SetBigPlayers();
            bool matchLock = TutorialProxy.IsEventsLocked();
            if (matchLock)
            {
                this.m_EventsDisabledMask.gameObject.SetActive(true);
                this.m_EventsDisabledLabel.text = UserProxy.GetEventUnlockMessage(false);
            }
            else
            {
                this.m_EventsDisabledMask.gameObject.SetActive(false);
            }
            // There are three overlay cases. With PvP off, only the PvP icon shows. With the
            // league locked, the mask shows the unlock message. Otherwise the icon depends on
            // bPlayOffEntry.
            if (!SingletonMono<PvpLeagueProxy>.instance.IsPvpEnabled())
            {
                this.m_LeagueRankMatchDisabledMask.gameObject.SetActive(false);
                this.m_LeagueRankMatchPvpIcon.gameObject.SetActive(true);
                this.m_LeagueRankMatchDivisionIcon.gameObject.SetActive(false);
                this.m_LeagueRankMatchBadge.gameObject.SetActive(false);
            }
            else if (leagueLock)
            {
                this.m_LeagueRankMatchDisabledMask.gameObject.SetActive(true);
                this.m_LeagueRankMatchDisabledLabel.text = UserProxy.GetPvpUnlockMessage(false);
                this.m_LeagueRankMatchPvpIcon.gameObject.SetActive(true);
                this.m_LeagueRankMatchDivisionIcon.gameObject.SetActive(false);
                this.m_LeagueRankMatchBadge.gameObject.SetActive(false);
            }
            else
            {
                this.m_LeagueRankMatchDisabledMask.gameObject.SetActive(false);
                this.m_LeagueRankMatchPvpIcon.gameObject.SetActive(!bPlayOffEntry);
                this.m_LeagueRankMatchDivisionIcon.gameObject.SetActive(bPlayOffEntry);
                if (bPlayOffEntry)
                {
                    FOX3api.LeagueInfo entryLeagueInfo = SingletonMono<HomeProxy>.instance.GetPvpLeagueStatus(SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId);
                    DebugUtils.Assert(entryLeagueInfo != null, "leagueInfo is null: leagueId=" + SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId, DebugUtils.Hockey.SEND_ALWAYS);
                    // The texture is loaded asynchronously, and the division icon keeps its
                    // previous texture until the loader calls back.
                    SingletonMono<PlayerItemTextureLoader>.instance.GetPvpLeagueDivisionIconTexture(entryLeagueInfo.division, delegate (Texture2D texture) {
                        this.m_LeagueRankMatchDivisionIcon.mainTexture = texture;
                    });
                    int badgeCount = SingletonMono<HomeProxy>.instance.GetPvpRemainingMatches();
                    this.m_LeagueRankMatchBadge.gameObject.SetActive(0 < badgeCount);
                    // The label is written only when the badge is actually visible in the
                    // hierarchy, which means a positive count and active parents.
                    if (this.m_LeagueRankMatchBadge.gameObject.activeInHierarchy)
                    {
                        this.m_LeagueRankMatchBadgeLabel.text = badgeCount.ToString();
                    }
                }
                else
                {
                    this.m_LeagueRankMatchBadge.gameObject.SetActive(false);
                }
            }
            // The match effect shows only when the tutorial is finished and events are locked at
            // the same time.
            this.m_MatchButtonEffect.gameObject.SetActive(SingletonMono<TutorialProxy>.instance.IsTutorialFinished && matchLock);
        }

        private void SetPlayerText(FOX3api.Player player)
        {
            FOX3api.ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
            this.playerName.text = configPlayer.nameShort;
            this.mainPosition.spriteName = "PlayerPosition_" + SingletonMono<PlayerProxy>.instance.GetPositionShortName(configPlayer.position1);
            // A position2 of -1 or lower means the player has no second position; the sprite name
            // is then cleared and the slash hidden.
            if (configPlayer.position2 > -1)
            {
                this.second.spriteName = "PlayerPosition_" + SingletonMono<PlayerProxy>.instance.GetPositionShortName(configPlayer.position2);
                this.secondSlash.SetActive(true);
            }
            else
            {
                this.second.spriteName = string.Empty;
                this.secondSlash.SetActive(false);
            }
            // With no second position, the main position sprite moves to where the slash sits.
            // Otherwise it goes back to the position saved in Setup.
            this.mainPosition.transform.localPosition = !this.secondSlash.activeSelf ? this.secondSlash.transform.localPosition : this.bigPlayer1stPosition;
            WidgetCommonRarityIcon.Options options;
            options = new WidgetCommonRarityIcon.Options();
            options.rarityId = player.rarity;
            // 0x2d is depth 45; the size and options are applied again on every call, including
            // when the cached icon is reused.
            options.depth = 0x2d;
            if (this.wcri == null)
            {
                this.wcri = WidgetCommonRarityIcon.Create(this.starParent, options);
            }
            this.wcri.SetSize(new Vector2(60f, 60f));
            this.wcri.Init(options);
        }

        private void Update()
        {
            // Swiping is allowed only after the player widget has finished loading and the
            // tutorial is finished. The null check guards the frames before Setup has created the
            // widget.
            if (this.mbpw != null)
            {
                this.mbpw.checkSwipe = this.IsMenuReady() && SingletonMono<TutorialProxy>.instance.IsTutorialFinished;
            }
        }

        /// <summary>
        /// The integer values are used as indexes into m_menuButtons, so reordering these members
        /// changes which serialized button each one maps to.
        /// </summary>
        public enum Buttons
        {
            ButtonInfo,
            ButtonFriend,
            ButtonPresent,
            ButtonMenu,
            ButtonEvent,
            ButtonMatch,
            ButtonLeagueRankMatch
        }
    }
}
