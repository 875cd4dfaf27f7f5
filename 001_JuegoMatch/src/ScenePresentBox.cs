/*
 * Runs the present box screen as a per-frame state machine: InitScene builds the header, footer
 * and row pool, then UpdateScene runs each step's setup once per step change and streams row icons
 * in Main and DisplayExpired. Presents arrive in OnRequestComplete, InitList sorts them, and
 * SetNextStep picks DisplayExpired, NoPresents or Main. Footer buttons and dialog closes feed
 * actions into SetNextStep. Each claim result moves to Clean, which empties the list panel and
 * normally returns to Init to reload. OK dialogs are queued so one shows at a time, and a
 * claim-all leaves flags that the next setup step turns into messages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;
using FOX3api;

public class ScenePresentBox : SceneTop<ScenePresentBox>
{
    private const string SCENE_PRESENT_BOX_UI_POOL_NAME = "ScenePresentBoxUIPool";

    /// <summary>
    /// Events passed to SetNextStep; each step reacts only to the actions its case names and
    /// ignores the rest.
    /// </summary>
    private enum Action
    {
        None,
        DialogOkClicked,
        BackButtonClicked,
        NextButtonClicked
    }

    /// <summary>
    /// States of the screen; the step setter flags a new state so UpdateScene runs that state's
    /// setup once.
    /// </summary>
    private enum Step
    {
        None,
        Init,
        DisplayExpired,
        NoPresents,
        Main,
        Clean,
        End
    }
    /// <summary>
    /// Largest change in vertical scroll position between two frames that still counts as still
    /// enough to load an icon.
    /// </summary>
    private const float DELAYED_ICON_THRESHOLD = 10f;

    /// <summary>
    /// Sorted lists from the last present fetch, replaced on each reload; currentPresents points at
    /// whichever list the scroll view shows.
    /// </summary>
    private List<Present> notExpiredPresents = null;
    private List<Present> expiredPresents = null;
    private List<Present> currentPresents = null;
    /// <summary>
    /// Counts per present type; only the PLAYER_PRESENT_BOX entry is read, for the subtitle.
    /// </summary>
    private Dictionary<PresentType, int> presentSize = null;
    private GameObject ui = null;
    private GameObject m_widgetPresentPrefab = null;
    /// <summary>
    /// Spawned rows whose icons are not loaded yet, handled first in first out by DelayedIconLoad
    /// and pruned when rows unload.
    /// </summary>
    private List<GameObject> pendIconList;
    private float lastScrollPositon = 0;
    /// <summary>
    /// Claim-all bookkeeping: isClaimedAll and lastClaimedAllNum drive the messages of the next
    /// setup step, and willGoBackHome sends a back action once the dialog queue empties.
    /// </summary>
    private bool isClaimedAll = false;
    private bool willGoBackHome = false;
    private int lastClaimedAllNum = 0;
    private DialogBase dialog;

    /// <summary>
    /// Scroll state kept across rebuilds: OnClaimItem saves the claimed row index and scroll
    /// position, and every rebuild after the first restores that position.
    /// </summary>
    private int preScrollIndex = 0;
    private Vector3 scrollPosition = Vector3.zero;
    private InfiniteScrollView infiniteScrollView = null;
    private bool isFirstInitScroll = true;

    private bool isNeedInitialize;
    private Step _step;

    /// <summary>
    /// Assigning a different step logs the change and sets isNeedInitialize so UpdateScene runs the
    /// new step's setup once; assigning the current step again triggers nothing.
    /// </summary>
    private Step step
    {
        get { return _step; }
        set
        {
            if (_step != value)
            {
                DebugUtils.Log("Step:" + _step + "->" + value);
                isNeedInitialize = true;
                // Entering Clean resets the target to Init, so a plain clean reloads the presents;
                // a caller wanting another target must set cleanNextStep after this assignment, as
                // SetNextStep does for DisplayExpired.
                if (value == Step.Clean) cleanNextStep = Step.Init;
            }
            _step = value;
        }
    }

    WidgetCommonFooter footer;
    /// <summary>
    /// Queue of OK dialogs; the head is the one on screen and is removed in OnDialogClosed.
    /// </summary>
    List<DialogOk.InitParam> initParams;
    /// <summary>
    /// Step that SetNextStep moves to once Clean has emptied the list panel.
    /// </summary>
    Step cleanNextStep;

    /// <summary>
    /// Builds the fixed parts of the screen and starts at Init, whose first UpdateScene frame
    /// requests the presents. Both footer buttons start hidden until a step's setup shows the ones
    /// it needs.
    /// </summary>
    protected override void InitScene()
    {
        ui = Torravan.SingletonMono<SceneManager>.instance.GetNowSceneUI();

        GameObject poolManager = BundleResource.Load<GameObject>("Prefabs/MainUIPool.prefab");
        // The row pool must exist before the scroll view spawns rows in OnLoadItemAll; FinishScene
        // destroys it again.
        SpawnPoolUtility.TryCreatePool(SCENE_PRESENT_BOX_UI_POOL_NAME, poolManager);

        initParams = new List<DialogOk.InitParam>();

        var header = Header.MenuHeader.ShowInGameObject(ui, false);

        // If it is at a tutorial stage in which the Global Menu should not be displayed then we have to disable it.
        if (Torravan.SingletonMono<TutorialProxy>.instance.IsInTutorial)
        {
            header.GlobalMenuButtonSetEnable(false);
        }

        m_widgetPresentPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/ScenePresentBox/WidgetPresent.prefab");
        pendIconList = new List<GameObject>();

        var footerParameter = new WidgetCommonFooter.Options();
        footerParameter.backButtonPressed = OnBackButtonPressed;
        footerParameter.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Present.CollectAllButton");
        footerParameter.nextButtonPressed = OnNextButtonPressed;
        footer = WidgetCommonFooter.Create(ui, footerParameter);
        footer.SetBackButtonActive(false);
        footer.SetNextButtonActive(false);

        // While the tutorial is not finished the back button must be disabled.
        if (!SingletonMono<TutorialProxy>.instance.IsTutorialFinished)
        {
            footer.SetBackButtonState(false);
        }

        WidgetCommonTitleBar.Create(ui, "Icons_Present", SingletonMono<LocalizationProxy>.instance.GetKey("Present.Title"));
        Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

        preScrollIndex = 0;
        // Setting Init here raises isNeedInitialize, so the first UpdateScene call sends the
        // present request.
        step = Step.Init;
        isClaimedAll = false;
        
        if (!Torravan.SingletonMono<TutorialProxy>.instance.IsTutorialFinished)
        {
            this.ShowTutorial();
        }

        Torravan.SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorialIfInTutorialMode(null, null, null);
    }

    /// <summary>
    /// Only the first present box tutorial step highlights the collect-all button; the second step
    /// needs no highlight.
    /// </summary>
    void ShowTutorial()
    {
        switch (Torravan.SingletonMono<TutorialProxy>.instance.CurrentStep)
        {
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_PRESENT_BOX_1:
                var highlightRect = this.footer.NextButton.transform.FindChild("Button").GetComponent<UISprite>();
                SingletonMono<TutorialHelper>.instance.ProgressTutorial(highlightRect, null, null);
                break;

            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_PRESENT_BOX_2:
                break;
        }
    }

    /// <summary>
    /// Called every frame in DisplayExpired and Main, it loads at most one pending icon per frame
    /// and only while the list is nearly still. For example, with the last y at 100 and the current
    /// y at 105 the gap is 5, within the threshold of 10, so the oldest pending row gets its icon;
    /// at 130 the gap is 25 and nothing loads.
    /// </summary>
    void DelayedIconLoad()
    {
        var scrollPosition = infiniteScrollView.GetCurrentScrollPosition().y;

        if (pendIconList.Count > 0 && Math.Abs(lastScrollPositon - scrollPosition) <= DELAYED_ICON_THRESHOLD)
        {
            // A destroyed row reads as null and is dropped from the queue without loading.
            if (pendIconList[0] != null)
            {
                WidgetPresentBox widgetPresntBox = pendIconList[0].transform.GetChild(0).GetComponent<WidgetPresentBox>();
                widgetPresntBox.LoadIcon();
            }
            pendIconList.RemoveAt(0);
        }

        // Stored every frame, so the gap always measures movement since the previous frame.
        lastScrollPositon = scrollPosition;
    }

    /// <summary>
    /// Per-frame driver: each step's setup runs once, guarded by isNeedInitialize, and the return
    /// value reports when the scene should finish.
    /// </summary>
    protected override bool UpdateScene()
    {
        switch (step)
        {
            case Step.Init:
                if (isNeedInitialize)
                {
                    isNeedInitialize = false;
                    // Clearing the flag first keeps the request from being sent again on later
                    // frames while the answer is pending.
                    Torravan.SingletonMono<PresentProxy>.instance.GetLocalPresents(OnRequestComplete);
                }
                break;
            case Step.DisplayExpired:
                if (isNeedInitialize)
                {
                    isNeedInitialize = false;
                    DisplayExpiredInit();
                }

                DelayedIconLoad();
                break;
            case Step.NoPresents:
                if (isNeedInitialize)
                {
                    isNeedInitialize = false;
                    NoPresentsInit();
                }
                break;
            case Step.Main:
                if (isNeedInitialize)
                {
                    isNeedInitialize = false;
                    MainInit();
                }

                DelayedIconLoad();
                break;
            case Step.Clean:
                if (isNeedInitialize)
                {
                    isNeedInitialize = false;
                    Clean();
                }
                break;
            case Step.End:
                // End finishes the scene and returns to the scene given by PeekLastScene.
                isFinish = true;
                nextSceneName = Torravan.SingletonMono<SceneManager>.instance.PeekLastScene();
                break;
        }
        return isFinish;
    }

    /// <summary>
    /// Destroys the row pool before switching scenes, so pooled rows do not outlive the screen.
    /// </summary>
    protected override void FinishScene()
    {
        SpawnPoolUtility.TryDestroyPool(SCENE_PRESENT_BOX_UI_POOL_NAME);

        Torravan.SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
    }

    private bool IsEmpty(System.Collections.IList list)
    {
        return (list == null || list.Count == 0);
    }

    /// <summary>
    /// Central transition table. From Init it prefers DisplayExpired whenever expired presents
    /// exist, then NoPresents when nothing unexpired is left, then Main. Actions not named in a
    /// step's case leave the step unchanged.
    /// </summary>
    private void SetNextStep (Action action = Action.None)
    {
        switch (step)
        {
            case Step.Init:
                if (!IsEmpty(expiredPresents))
                {
                    step = Step.DisplayExpired;
                    break;
                }
                if (IsEmpty(notExpiredPresents))
                {
                    step = Step.NoPresents;
                    break;
                }
                step = Step.Main;
                break;
            case Step.DisplayExpired:
                switch (action)
                {
                    case Action.NextButtonClicked:
                        // The clean target is chosen after entering Clean because the step setter
                        // resets it to Init; the lists are already loaded, so no reload is needed.
                        step = Step.Clean;
                        if (IsEmpty(notExpiredPresents)) cleanNextStep = Step.NoPresents;
                        else cleanNextStep = Step.Main;
                        break;
                }
                break;
            case Step.NoPresents:
                switch (action)
                {
                    case Action.BackButtonClicked:
                        step = Step.End;
                        break;
                }
                break;
            case Step.Main:
                switch (action)
                {
                    case Action.BackButtonClicked:
                        step = Step.End;
                        break;
                    case Action.NextButtonClicked:
                        // Collect-all only sends the request; the claim_all_presents result in
                        // OnRequestComplete changes the step.
                        SingletonMono<PresentProxy>.instance.ClaimAllPresents();
                        break;
                }
                break;
            case Step.Clean:
                // Applies the target saved before cleaning, which is Init for an ordinary reload.
                step = cleanNextStep;
                break;
            case Step.End:
                break;
        }
    }

    void OnBackButtonPressed(object param)
    {
        SetNextStep(Action.BackButtonClicked);
    }

    void OnNextButtonPressed(object param)
    {
        SetNextStep(Action.NextButtonClicked);
    }

    /// <summary>
    /// Stores and sorts both lists from a get_all_presents result, then lets SetNextStep leave Init
    /// based on them.
    /// </summary>
    void InitList(PresentsOutDto presentsOutDto)
    {
        notExpiredPresents = presentsOutDto.presents;
        notExpiredPresents.Sort(SortPresent);
        expiredPresents = presentsOutDto.expiredPresents;
        expiredPresents.Sort(SortPresent);
        presentSize = presentsOutDto.presentSize;
        SetNextStep();
    }

    /// <summary>
    /// Orders newest timestamp first, then higher presentId first on a tie. With ids 3 and 7 at the
    /// same timestamp, 7 minus 3 gives 4, so the present with id 7 sorts first.
    /// </summary>
    static int SortPresent(Present a, Present b)
    {
        var dt = b.timestamp.CompareTo(a.timestamp);
        if (dt != 0) return dt;
        return b.presentId - a.presentId;
    }

    /// <summary>
    /// Fills the title and subtitle counts and builds the scroll view over presents; with null or
    /// empty presents it shows the None placeholder and builds no scroll view.
    /// </summary>
    void InitPresentList (List<Present> presents, int itemNum, int playerPresentNum, int presentBoxMax, bool setScrollIndex = false)
    {
        currentPresents = presents;

        var label = ui.transform.FindChild("Title/TEXT01").gameObject.GetComponent<UILabel>();
        label.text = String.Format(SingletonMono<LocalizationProxy>.instance.GetKey("Present.Title.KeepNum"), itemNum);

        var subTitleLabel = ui.transform.FindChild("SubTitle/TEXT03").gameObject.GetComponent<UILabel>();
        subTitleLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Present.Title.LimitedKeepNum", new string[] { playerPresentNum.ToString(), presentBoxMax.ToString() });

        GameObject presentPanel = ui.transform.FindChild("List/Panel").gameObject;
        bool isEmpty = (currentPresents == null || currentPresents.Count == 0);
        ui.transform.FindChild("List/None").gameObject.SetActive(isEmpty);

        if (currentPresents == null || currentPresents.Count == 0)
        {
            return;
        }

        var option = new WidgetCommonScrollView.Options();

        option.NumItems = (currentPresents == null) ? 0 : currentPresents.Count;
        // Clamps the saved index to the new list: after claiming row 7 of 8, the reloaded 7-row
        // list turns 7 into 6.
        if (setScrollIndex)
        {
            if (preScrollIndex >= option.NumItems)
                preScrollIndex = option.NumItems - 1;
            if (preScrollIndex < 0)
                preScrollIndex = 0;
        }
        option.OnLoadItem = OnLoadItemAll;
        option.OnUnloadItem = OnUnloadItem;
        option.viewArea = 2000f;

        var scroll = WidgetCommonScrollView.Create(
            presentPanel.GetComponent <WidgetCommonScrollViewHelper> (), option);

        infiniteScrollView = scroll.GetInfinitScrollView();
        // The first build keeps the default position; later builds restore the position saved by
        // the last claim.
        if (!isFirstInitScroll)
        {
            infiniteScrollView.SetCurrentScrollPosition(scrollPosition);
        }
        isFirstInitScroll = false;
    }

    /// <summary>
    /// Saves where the list was before the claim, since the claim leads to Clean, which destroys
    /// the rows and rebuilds the list.
    /// </summary>
    void OnClaimItem(Present present, int index)
    {
        preScrollIndex = index;
        scrollPosition = this.infiniteScrollView.GetCurrentScrollPosition();
        SingletonMono<PresentProxy>.instance.ClaimPresent(present);
    }

    /// <summary>
    /// Sets up one row with isSkipLoadIcon so creating rows loads no icons at once; the row is
    /// queued for DelayedIconLoad instead.
    /// </summary>
    void OnLoadItemAny(GameObject go, Present present, int index)
    {
        var option = new WidgetPresentBox.Options();
        option.present = present;
        option.itemId = present.itemId;
        option.expirationTime = present.expirationTime;
        option.title = present.title;
        option.text = present.text;
        option.index = index;
        option.boostedPlayer = (present.statsBoost != null);
        option.isSkipLoadIcon = true;
        var itemInfo = Torravan.SingletonMono<ItemProxy>.instance.GetInformationById(present.itemId);
        // Items without information leave amount at its default of zero.
        if (itemInfo != null)
        {
            option.amount = itemInfo.configItem.amount;
        }

        option.onClaim = OnClaimItem;
        WidgetPresentBox widgetPresntBox = go.transform.GetChild(0).gameObject.GetComponent<WidgetPresentBox>();
        widgetPresntBox.Init(option);
        pendIconList.Add(go);
    }

    /// <summary>
    /// Scroll view callback: takes a row from the pool under the given cell and fills it from
    /// currentPresents at that index.
    /// </summary>
    void OnLoadItemAll(GameObject parent, int itemNumber)
    {
        GameObject gameObject = SpawnPoolUtility.SpawnUI(SCENE_PRESENT_BOX_UI_POOL_NAME, m_widgetPresentPrefab,
            parent.transform).gameObject;

        OnLoadItemAny(gameObject, currentPresents[itemNumber], itemNumber);
    }

    /// <summary>
    /// Returns each row under the cell to the pool after removing it from the icon queue, so
    /// DelayedIconLoad never loads an icon into a despawned row.
    /// </summary>
    void OnUnloadItem(GameObject gameObject, int itemNumber)
    {
        Transform tf = gameObject.transform;
        for (int i = 0, iend = tf.childCount; i < iend; ++i)
        {
            Transform itemTf = tf.GetChild(i);
            GameObject itemGo = itemTf.gameObject;
            int idx = pendIconList.IndexOf(itemGo);
            if (idx >= 0) pendIconList.RemoveAt(idx);
            SpawnPoolUtility.DespawnUI(SCENE_PRESENT_BOX_UI_POOL_NAME, itemTf);
        }
    }

    /// <summary>
    /// Handles server results. Errors return early: a PRESENT_EXPIRED error marked IGNORE shows a
    /// dialog whose OK cleans and reloads, any other handling of that error cleans directly, and
    /// other error types change nothing here.
    /// </summary>
    private void OnRequestComplete(HttpCommand command, object result)
    {
        HttpResponseError apiResult = result as HttpResponseError;

        if (apiResult != null)
        {
            if (apiResult.type == "PRESENT_EXPIRED")
            {
                if (apiResult.handling == HttpResponseError.Handling.IGNORE)
                {
                    var data = DialogOk.InitParam.Create(
                            DialogBase.InitParam.defaultSize,
                            SingletonMono<LocalizationProxy>.instance.GetKey("Present.Claim.Expired.Title"),
                            SingletonMono<LocalizationProxy>.instance.GetKey("Present.Claim.Expired.Body"),
                            OnClickSingleClaimCompleteDialog);
                    data.messagePivot = UIWidget.Pivot.Left;
                    var dialog = DialogOk.Create(gameObject, data);
                }
                else
                {
                    step = Step.Clean;
                }
            }
            return;
        }

        switch (command)
        {
            case HttpCommand.get_all_presents:
                InitList(result as PresentsOutDto);
                break;
            case HttpCommand.claim_present:
                // A successful single claim reloads the whole list through Clean and Init.
                step = Step.Clean;
                break;
            case HttpCommand.claim_all_presents:
                SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode(null, null, null);
                ClaimAllPresentsOutDto claimResult = result as ClaimAllPresentsOutDto;
                // The claimed count and flags survive the reload, so the setup step chosen
                // afterwards can report the result and then go back.
                lastClaimedAllNum = claimResult.presents.Count;
                isClaimedAll = true;
                willGoBackHome = true;
                step = Step.Clean;
                break;
        }
    }

    /// <summary>
    /// Closes the expired-claim dialog and cleans at once; after the close, if no unexpired
    /// presents remain, it also sends a back action.
    /// </summary>
    void OnClickSingleClaimCompleteDialog(object param)
    {
        DialogBase.CurrentClose(delegate (object p)
            {
                if (IsEmpty(notExpiredPresents))
                {
                    OnBackButtonPressed(p);
                }
            });
        step = Step.Clean;
    }

    /// <summary>
    /// Shows only the back button and the empty placeholder; after a claim-all that took at least
    /// one present it reports the count, then clears the flag.
    /// </summary>
    private void NoPresentsInit()
    {
        footer.SetBackButtonActive(true);
        footer.SetNextButtonActive(false);

        // Passing null makes InitPresentList set zero counts and return before building a scroll
        // view.
        InitPresentList(null, 0, 0, 0);
        ui.transform.FindChild("List/None").gameObject.SetActive(true);

        if (isClaimedAll)
        {
            if (lastClaimedAllNum > 0)
            {
                ShowDialogOK(SingletonMono<LocalizationProxy>.instance.GetKey("Present.AllCompleteTitle"),
                    SingletonMono<LocalizationProxy>.instance.GetKey("Present.AllCompleteBody", new string[] { 
                    	lastClaimedAllNum.ToString() }));
            }
            isClaimedAll = false;
        }
    }

    /// <summary>
    /// Shows the expired presents with an OK button; the title count covers both lists. The message
    /// depends on whether a claim-all led here, and isClaimedAll stays set so Main or NoPresents,
    /// reached after OK, can report too.
    /// </summary>
    private void DisplayExpiredInit()
    {
        footer.SetBackButtonActive(false);
        footer.SetNextButtonText(SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"));
        footer.SetNextButtonActive(true);

        InitPresentList(expiredPresents, expiredPresents.Count + notExpiredPresents.Count, 0, 0);

        if (isClaimedAll)
        {
            ShowDialogOK(SingletonMono<LocalizationProxy>.instance.GetKey("Present.CantClaimTitle"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Present.AllExpiredBody"));
        }
        else
        {
            ShowDialogOK(SingletonMono<LocalizationProxy>.instance.GetKey("Present.Title"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Present.Expired"));
        }
    }

    /// <summary>
    /// Shows the claimable list with collect-all. After a claim-all, a count message is queued when
    /// anything was claimed, then the no-space message, so they show one after the other.
    /// </summary>
    private void MainInit()
    {
        ui.transform.FindChild("Title").gameObject.SetActive(true);
        ui.transform.FindChild("SubTitle").gameObject.SetActive(true);

        footer.SetBackButtonActive(true);
        footer.SetNextButtonText(SingletonMono<LocalizationProxy>.instance.GetKey("Present.CollectAllButton"));
        footer.SetNextButtonActive(true);

        int playerPresentSize = 0;
        // Without a PLAYER_PRESENT_BOX entry the subtitle shows 0 as the player present count.
        if (presentSize != null && presentSize.ContainsKey(PresentType.PLAYER_PRESENT_BOX))
        {
            playerPresentSize = presentSize[PresentType.PLAYER_PRESENT_BOX];
        }
        InitPresentList(notExpiredPresents, notExpiredPresents.Count, playerPresentSize,
            SingletonMono<PresentProxy>.instance.GetMaxPresentBoxSize(), true);

        if (isClaimedAll)
        {
            if (lastClaimedAllNum > 0)
            {
                ShowDialogOK(SingletonMono<LocalizationProxy>.instance.GetKey("Present.AllCompleteTitle"),
                    SingletonMono<LocalizationProxy>.instance.GetKey("Present.AllCompleteBody", new string[] { lastClaimedAllNum.ToString() }));
            }
            ShowDialogOK(SingletonMono<LocalizationProxy>.instance.GetKey("Present.CantClaimTitle"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Present.AllNoSpaceBody"));
            isClaimedAll = false;
        }
    }

    /// <summary>
    /// Destroys every row object in the list panel, then moves on to cleanNextStep through
    /// SetNextStep.
    /// </summary>
    private void Clean()
    {
        GameObject presentPanel = ui.transform.FindChild("List/Panel").gameObject;

        foreach (Transform child in presentPanel.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        SetNextStep();
    }

    /// <summary>
    /// Opens the dialog only when the queue is empty; otherwise it waits in initParams until the
    /// earlier ones close.
    /// </summary>
    void ShowDialogOK(string title, string text)
    {
        var data = DialogOk.InitParam.Create(
            DialogBase.InitParam.defaultSize,
            title,
            text,
            OnClickDialogOk);
        data.messagePivot = UIWidget.Pivot.Left;
        if (initParams.Count == 0)
        {
            dialog = DialogOk.Create(gameObject, data);
        }
        initParams.Add(data);
    }

    public void OnClickDialogOk(object param)
    {
        dialog.Close(OnDialogClosed);
    }

    /// <summary>
    /// Drops the closed head, shows the next queued dialog, and only once the queue is empty sends
    /// the pending back action of a claim-all. DialogOkClicked matches no case in DisplayExpired,
    /// NoPresents or Main, so the step stays.
    /// </summary>
    public void OnDialogClosed(object param)
    {
        SetNextStep(Action.DialogOkClicked);
        initParams.RemoveAt(0);

        if (initParams.Count > 0)
        {
            dialog = DialogOk.Create(gameObject, initParams[0]);
        }
        else if (willGoBackHome)
        {
            SetNextStep(Action.BackButtonClicked);
        }
    }
}
