/*
 * Builds the achievement scene, with footer, background, header and title bar, then a table of
 * achievement rows grouped under limitType headers and rebuilt in place by reusing named children.
 * A claim button hands the achievement to AchievementProxy.ClaimAchievement. The reply comes back
 * through OnRequestComplete. With no presents, a navi message is shown and the list is refreshed a
 * frame later. Otherwise an inventory-full dialog opens, and its OK button refreshes the list and
 * shows the navi. currentUserAchievement carries the claimed entry across these steps, and the
 * back button alone sets isFinish so FinishScene moves to the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using FOX3api;
using System.Collections;
using Menu;
public class SceneAchievement : SceneTop<SceneAchievement>
{
    /// <summary>
    /// Filled by InitAchievementList from the proxy's local cache; OnLoadItem indexes into it, so
    /// it must be set before rows are bound.
    /// </summary>
    List<AchievementProxy.UserAchievement> userAchievements;
    /// <summary>
    /// Set when a claim is sent and read after the reply by CheckNaviMessage and ShowCollectResult,
    /// since the reply handler receives only the command and result.
    /// </summary>
    AchievementProxy.UserAchievement currentUserAchievement;

    GameObject ui;
    MenuNavi menuNavi = null;
    /// <summary>
    /// Pages of the current navi text; naviMessageId is the index of the next page to show and
    /// advances after each page.
    /// </summary>
    List<string> naviMessages;
    int naviMessageId;

    protected override void InitScene()
    {
        ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();

        WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options
        {
            backButtonPressed = OnBackButtonPressed
        };
        WidgetCommonFooter.Create(ui, footerOptions);

        SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

        Header.MenuHeader menuHeader = Header.MenuHeader.ShowInGameObject(ui, false);
        menuHeader.SetPointMode(Header.MenuHeader.PointMode.Training);

        WidgetCommonTitleBar.Create(ui, "Icons_Achievement", SingletonMono<LocalizationProxy>.instance.GetKey("Home.OtherMenu.Achievement"));

        InitAchievementList();
    }

    /// <summary>
    /// Only flags the exit; UpdateScene returns isFinish and FinishScene then switches to
    /// nextSceneName.
    /// </summary>
    void OnBackButtonPressed(object param)
    {
        isFinish = true;
        nextSceneName = SceneManager.SceneName.HomeOtherMenu;
    }

    public void InitAchievementList()
    {
        // Registered again on every rebuild so claim replies reach OnRequestComplete.
        SingletonMono<AchievementProxy>.instance.SetCompleteCallback(OnRequestComplete);
        userAchievements = SingletonMono<AchievementProxy>.instance.GetLocalAchievements();

        // A null or empty list shows the "List/None" placeholder and builds no rows.
        var noAchievements = userAchievements == null || userAchievements.Count == 0;
        ui.transform.FindChild("List/None").gameObject.SetActive(noAchievements);
        if (noAchievements)
        {
            return;
        }

        var table = ui.transform.FindChild("List/ScrollView/Table").gameObject;
        var itemPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneAchievement/WidgetAchievement.prefab");
        var headerPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneAchievement/WidgetHeader.prefab");

        var scrollView = ui.transform.FindChild("List/ScrollView").gameObject.GetComponent<UIScrollView>();

        WidgetCommonScrollView.AdjustMovement(scrollView);

        var tableUiTable = table.GetComponent<UITable>();
        // Starting at -1 makes the first achievement open a header group unless its limitType
        // casts to -1.
        var lastLimitType = -1;
        // Headers and items share one name counter; e.g. two achievements of type A then one of
        // type B give header achivement00, items 01 and 02, header 03, item 04.
        var cellNum = 0;

        for (var index = 0; index < userAchievements.Count; index++)
        {
            var limitType = userAchievements[index].clientAchievementEvent.limitType;
            // A header is added whenever limitType differs from the previous entry, so entries of
            // the same type share one header only when adjacent in the list.
            if (lastLimitType != (int)limitType)
            {
                lastLimitType = (int)limitType;
                var headerName = string.Format("achivement{0:00}", cellNum++);

                // Children are looked up by name and reused, so a rebuild after a claim updates
                // existing rows instead of adding duplicates.
                var headerTran = table.transform.FindChild(headerName);
                if (headerTran == null)
                {
                    var header = NGUITools.AddChild(table, headerPrefab);
                    header.name = headerName;
                    headerTran = header.transform;
                }
                var limitTypeObj = headerTran.FindChild("Header/Sprite/Label").gameObject;
                limitTypeObj.GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("LimitType." + limitType.ToString());
            }

            var itemName = string.Format("achivement{0:00}", cellNum++);

            var tran = table.transform.FindChild(itemName);
            if (tran == null)
            {
                var item = NGUITools.AddChild(table, itemPrefab);
                item.name = itemName;
                tran = item.transform;
            }
            OnLoadItem(tran.gameObject, index);
        }

        // Lays out the table after rows are added or refreshed.
        tableUiTable.Reposition();
    }

    /// <summary>
    /// Gets or adds a WidgetAchievement on the row and initializes it with the achievement at
    /// itemNumber and OnClaimPressed as its claim callback.
    /// </summary>
    void OnLoadItem(GameObject go, int itemNumber)
    {
        var item = userAchievements[itemNumber];

        var userAchievement = item;
        var options = new WidgetAchievement.Options
        {
            onClaimPressed = OnClaimPressed,
            userAchievement = userAchievement,
        };

        var component = go.GetComponent<WidgetAchievement>();
        if (component == null)
        {
            component = go.AddComponent<WidgetAchievement>();
        }
        component.Init(options);
    }

    void OnClaimPressed(AchievementProxy.UserAchievement userAchievement)
    {
        currentUserAchievement = userAchievement;

        SingletonMono<AchievementProxy>.instance.ClaimAchievement(userAchievement);
    }

    void ShowCollectResult()
    {
        // The reward description and amount fill the localized template's two arguments.
        var body = SingletonMono<LocalizationProxy>.instance.GetKey(
            "Achievement.CollectResult",
            new[] { currentUserAchievement.rewardItem.description, currentUserAchievement.rewardItem.amount.ToString() });

        var initParam = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize,
            SingletonMono<LocalizationProxy>.instance.GetKey("Achievement.CollectTitle"), body,
            OnDialogButtonPressed);

        DialogOk.Create(ui, initParam);
    }

    void ShowFullInventoryDialog()
    {
        var initParam = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize,
            SingletonMono<LocalizationProxy>.instance.GetKey("InventoryPlayers.InventoryFull"),
            SingletonMono<LocalizationProxy>.instance.GetKey("InventoryPlayers.InventoryFullPlayersToPresentBox"),
            OnDialogButtonPressed);

        DialogOk.Create(ui, initParam);
    }

    /// <summary>
    /// Shared OK handler: rebuilds the list to reflect the claim, closes the current dialog, then
    /// shows the navi for the claimed achievement.
    /// </summary>
    void OnDialogButtonPressed(object param)
    {
        InitAchievementList();

        DialogBase.CurrentClose();

        CheckNaviMessage();
    }

    void OnRequestComplete(HttpCommand command, object result)
    {
        switch (command)
        {
            case HttpCommand.claim_achievement:
                // The claim reply is read as LeagueEmblemsOutDto; a non-empty presents list leads
                // to the inventory-full dialog, whose OK then refreshes and shows the navi.
                var dto = result as LeagueEmblemsOutDto;
                if (dto.presents == null || dto.presents.Count == 0)
                {
                    CheckNaviMessage();
                    // The rebuild is deferred one frame through UpdateAchievementList.
                    StartCoroutine(UpdateAchievementList());
                }
                else
                {
                    ShowFullInventoryDialog();
                }
                break;
        }
    }

    IEnumerator UpdateAchievementList()
    {
        yield return null;

        InitAchievementList();
    }

    void CheckNaviMessage()
    {
        // nextId is the stage after the claimed level; e.g. claimed level 2 gives nextId 3, and
        // the message compares stages 3 and 4.
        int nextId = currentUserAchievement.achievementStage.level + 1;
        int achievementId = currentUserAchievement.clientAchievementEvent.id;

        var events = SingletonMono<EventProxy>.instance.GetAchievementEvents();
        var clientAchievementEvent = events.Find(x => x.id == achievementId);

        // No navi is shown when the event has no stage nextId or, below, no navi text.
        if (!clientAchievementEvent.stages.ContainsKey(nextId))
        {
            return;
        }

        var currentStage = clientAchievementEvent.stages[nextId];
        var currentItem = SingletonMono<ItemProxy>.instance.GetConfigItemById(currentStage.rewardId);
        var naviMessage = clientAchievementEvent.naviMessage;

        if (string.IsNullOrEmpty(naviMessage))
        {
            return;
        }

        // If the claimed stage is marked last, or stage nextId+1 is absent, the generic completion
        // message replaces the event's own text.
        if (currentUserAchievement.achievementStage.isLastStage || !clientAchievementEvent.stages.ContainsKey(nextId + 1))
        {
            naviMessage = SingletonMono<LocalizationProxy>.instance.GetKey("Achievements.Complete.Message");
        }
        else
        {
            var nextStage = clientAchievementEvent.stages[nextId + 1];
            var nextItem = SingletonMono<ItemProxy>.instance.GetConfigItemById(nextStage.rewardId);
            // The event's text is a format template: {0}/{1} are the requirements of stages nextId
            // and nextId+1, {2}/{3} their reward descriptions, {4}/{5} their reward amounts.
            naviMessage = string.Format(naviMessage, currentStage.req.ToString(), nextStage.req.ToString(), currentItem.description, nextItem.description, currentItem.amount, nextItem.amount);
        }

        // The text is split into pages and the index reset so ShowNavi starts at the first page.
        naviMessages = MenuNavi.SplitComment(naviMessage);
        naviMessageId = 0;
        ShowNavi();
    }

    private void ShowNavi()
    {
        MenuNavi.Options options = new MenuNavi.Options();
        options.useBG = true;
        options.useCollisionMask = true;
        // Created with a background and collision mask and parented to this scene object;
        // OnTapNavi pages through the messages.
        menuNavi = MenuNavi.Create(gameObject, options, MenuNavi.Mode.Common);

        menuNavi.ShowByConditionName("COMMON_NAVI");
        menuNavi.SetOnClickCommentCallback(OnTapNavi);
        menuNavi.Open();

        ShowNaviMessage();

        GameObjectHelper.ChangeLayer(menuNavi.gameObject, (int)LayerDef.Layer.NGUITOP);
    }

    void ShowNaviMessage()
    {
        // The bounds check makes this a no-op once every page has been shown.
        if (naviMessages != null && naviMessages.Count > naviMessageId)
        {
            menuNavi.SetMessage(naviMessages[naviMessageId]);
            naviMessageId++;
        }
    }

    /// <summary>
    /// Each tap shows the next page; after the last one the navi is destroyed and menuNavi cleared,
    /// so later taps return early.
    /// </summary>
    private void OnTapNavi()
    {
        if (menuNavi == null)
        {
            return;
        }

        if (naviMessages != null && naviMessages.Count > naviMessageId)
        {
            ShowNaviMessage();
        }
        else
        {
            menuNavi.Destroy();
            menuNavi = null;
        }
    }

    protected override bool UpdateScene()
    {
        // isFinish is set only by the back button handler.
        return isFinish;
    }

    protected override void FinishScene()
    {
        // nextSceneName is HomeOtherMenu, set by the back handler.
        SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
    }
}
