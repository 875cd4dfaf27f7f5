/*
 * Builds and runs a scrolling "other menu" screen. Its buttons either switch scenes or open
 * dialogs over the current scene. InitScene makes one button per MenuItem value, in enum order,
 * and hides or relabels some entries according to server config flags. Each button passes its enum
 * name to OnClickItem. Scene switches work by setting nextSceneName and then isFinish, which
 * UpdateScene reports and FinishScene acts on. The point-event flow runs through an ID/password
 * dialog, a server request, and one of two result handlers. Both handlers close that dialog and
 * show an OK dialog.
 */
using System;
using FOX3api;
using Menu;
using UnityEngine;
using Torravan;

// SceneHomeOtherMenu
public class SceneHomeOtherMenu : SceneTop<SceneHomeOtherMenu>
{
    // ======================================================================
    // types

    // Menu Item
    enum MenuItem
    {
        News,
        Achievement,
        Items,
        HowToPlay,
        Community,
        InviteSerialCode,
        Contact,
        PointEvent,
        Option,
        Help,
    }

    // ステップ
    enum Step
    {
        Init,
        Wait,
        End,
    }

    // ======================================================================
    // variables

    InfoWebViewDialog infoWebViewDialog;
    /// <summary>
    /// Assigned here but not read anywhere in this class.
    /// </summary>
    Step step = Step.Init;

    /// <summary>
    /// The point-event dialog that is open, if any. The button and request-result callbacks read
    /// the entered credentials from it and close it.
    /// </summary>
    DialogIdPassword dialogIdPassword;


    // ======================================================================
    // implement SceneTop

    // 初期化
    protected override void InitScene()
    {
        var go = SceneManager.instance.GetNowSceneUI();
        MenuBG.instance.ShowBackground(SceneHome.GetBgFilename(GameHome.Page.Home), true);
        Header.MenuHeader.ShowInGameObject(
                    SceneManager.instance.GetNowSceneUI(), false);

        // Footer
        var optionsFooter = new WidgetCommonFooter.Options();
        optionsFooter.backButtonPressed = OnBackButtonCallBack;
        optionsFooter.backButtonLabel = LocalizationProxy.instance.GetKey("Home.OtherMenu.Back");
        WidgetCommonFooter.Create(go, optionsFooter);

        // Title
        WidgetCommonTitleBar.Create(go, "Icons_Menu",
            LocalizationProxy.instance.GetKey("OtherMenu.Title"));

        // These three server config flags decide which menu entries are hidden or relabelled in
        // the loop below.
        var serverMasterDatabase = ServerMasterData.GetDatabase();
        Boolean disableFriendInvite = serverMasterDatabase.ConfigGame.configClientParams.disableFriendInvite;
        Boolean disableSerialCode = serverMasterDatabase.ConfigGame.configClientParams.disableSerialCode;

        Boolean disableTransferPointEvent = serverMasterDatabase.ConfigGame.configClientParams.disableTransferPointEvent;

        var scrollView = SceneManager.instance.GetNowSceneUI().transform.FindChild(
                            "ScrollFrame/ScrollView").gameObject;
        var uiScrollView = scrollView.GetComponent<UIScrollView>();
        WidgetCommonScrollView.AdjustMovement(uiScrollView);

        var table = SceneManager.instance.GetNowSceneUI().transform.FindChild(
                            "ScrollFrame/ScrollView/Table").gameObject;
        var uiTable = table.GetComponent<UITable>();
        var original = BundleResource.Load<GameObject>(
                            "Init/Prefabs/SceneUI/SceneHomeOtherMenu/ButtonMenu.prefab");
        // GetValues returns the enum members in declaration order, so the buttons appear in the
        // order MenuItem lists them.
        Array objs = System.Enum.GetValues(typeof(MenuItem));

        for (int i = 0; i < objs.Length; i++)
        {
            MenuItem item = (MenuItem)objs.GetValue(i);
            string key = item.ToString();
            // key stays the enum name and is handed to the button as its click parameter, so
            // OnClickItem can parse it back. itemKey only picks the label text.
            string itemKey = key;
            // The combined invite/serial entry follows the two flags. With neither disabled it
            // keeps its own label. With only friend invite disabled it reads "SerialCode". With
            // only serial code disabled it reads "InviteCode". With both disabled it is skipped.
            if (item == MenuItem.InviteSerialCode)
            {
                if (disableFriendInvite)
                {
                    if (disableSerialCode)
                    {
                        continue; // do not show MenuItem.InviteSerialCode
                    }
                    else
                    {
                        itemKey = "SerialCode";
                    }
                }
                else
                {
                    if (disableSerialCode)
                    {
                        itemKey = "InviteCode";
                    }
                }
            }
            if (item == MenuItem.PointEvent && disableTransferPointEvent)
            {
                continue; // do not show MenuItem.PointEvent
            }
            GameObject go2 = NGUITools.AddChild(table, original);
            // The suffix uses the enum index, not a count of shown buttons, so skipped entries
            // leave gaps. For example, HowToPlay at index 3 gets "_03" whether or not earlier
            // entries were shown.
            go2.name = original.name + string.Format("_{0:D2}", i);

            SimpleSpriteButton button2 = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
                go2, OnClickItem, key);
            button2.SetLabel(LocalizationProxy.instance.GetKey("Home.OtherMenu." + itemKey));

            // The drag component on the inner "Button" child lets a drag that starts on a button
            // scroll the list.
            UIDragScrollView dragScrollView2 = go2.transform.FindChild("Button").gameObject.
                            AddComponent<UIDragScrollView>();
            dragScrollView2.scrollView = uiScrollView;

            // Only the Achievement entry gets a badge, showing the local achievement count.
            switch (item)
            {
                case MenuItem.Achievement:
                    SetBadge(go2.transform, SingletonMono<AchievementProxy>.instance.GetLocalAchievementSize());
                    break;
            }
        }

        // Reposition runs once, after all buttons are added, so the table lays out every child
        // together.
        uiTable.Reposition();
        // The panel moves down by 48 and its clip offset moves up by the same 48. The contents
        // shift while the clipped area stays in place.
        scrollView.transform.localPosition = new Vector3(0.0f, -48.0f, 0.0f);
        scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 48.0f);
    }

    // 更新
    protected override bool UpdateScene()
    {
        // Returning isFinish ends the scene only after a callback has set it. Every such callback
        // assigns nextSceneName first.
        return isFinish;
    }

    // 後始末
    protected override void FinishScene()
    {
        SceneManager.instance.ChangeScene(nextSceneName);
    }


    /// <summary>
    /// Shows the badge only for a positive count. For zero or a negative value nothing is changed,
    /// so the badge keeps whatever state the prefab gives it.
    /// </summary>
    private void SetBadge(Transform trans, int value)
    {
        if (value > 0)
        {
            trans.FindChild("Badge/Label").GetComponent<UILabel>().text = value.ToString();
            trans.FindChild("Badge").gameObject.SetActive(true);
        }
    }

    // 戻るボタンのコールバック
    private void OnBackButtonCallBack(System.Object param)
    {
        // Always returns to the Home scene, unlike the serial-code scene, which goes back to the
        // previous one.
        nextSceneName = SceneManager.SceneName.Home;
        isFinish = true;
    }

    // メニューアイテムを押した
    public void OnClickItem(System.Object param)
    {
        // param is the enum name given to the button in InitScene, so Parse gets back the same
        // MenuItem value.
        MenuItem item = (MenuItem)System.Enum.Parse(typeof(MenuItem), (String)param);
        switch (item)
        {
            case MenuItem.Items:
                nextSceneName = SceneManager.SceneName.Inventory;
                isFinish = true;
                break;
            case MenuItem.InviteSerialCode:
                nextSceneName = SceneManager.SceneName.HomeSerialCode;
                isFinish = true;
                break;
            case MenuItem.Option:
                nextSceneName = SceneManager.SceneName.HomeOption;
                isFinish = true;
                break;
            case MenuItem.Achievement:
                nextSceneName = SceneManager.SceneName.Achievement;
                isFinish = true;
                break;
            // News, Help, Community, Contact and the point-event info button all open the same
            // kind of web view dialog. Each stores it in infoWebViewDialog, so only the most
            // recent one can be closed through OnInfoWebViewButton.
            case MenuItem.News:
                {
                    InfoWebViewDialog.InitParam info = InfoWebViewDialog.InitParam.Create(
                        InfoWebViewDialog.InitParam.defaultSize,
                        LocalizationProxy.instance.GetKey("Home.OtherMenu.News"),
                        LocalizationProxy.instance.GetKey("Common.Close"),
                        OnInfoWebViewButton,
                        HomeProxy.instance.LoginOutDto.newsUrl,
                        true, "Normal");
                    infoWebViewDialog = InfoWebViewDialog.Create(
                            SceneManager.instance.GetNowSceneGameObject(), info);
                    // Home Newsを確認済みにします。
                    HomeProxy.instance.SaveNewHomeNews();
                }
                break;
            case MenuItem.Help:
                {
                    InfoWebViewDialog.InitParam info = InfoWebViewDialog.InitParam.Create(
                        InfoWebViewDialog.InitParam.defaultSize,
                        LocalizationProxy.instance.GetKey("Home.OtherMenu.Help"),
                        LocalizationProxy.instance.GetKey("Common.Close"),
                        OnInfoWebViewButton,
                                    TutorialProxy.instance.GetLinkUrl("help"),
                        true, "Normal");
                    info.version = LocalizationProxy.instance.GetKey("Home.OtherMenu.Help.Version",
                        "1.7.1");
                    infoWebViewDialog = InfoWebViewDialog.Create(
                            SceneManager.instance.GetNowSceneGameObject(), info);
                    break;
                }
            case MenuItem.Community:
                OnCommunityButtonPressed();
                break;
            case MenuItem.Contact:
                OnContactButtonPressed();
                break;
            case MenuItem.PointEvent:
                ShowPointEventDialog();
                break;
            case MenuItem.HowToPlay:
                Menu.MenuNavi.ShowHowToPlay();
                break;
            default:
                DialogOk.InitParam infoDefault = DialogOk.InitParam.Create(
                    DialogBase.InitParam.defaultSize,
                    "Menu",
                    LocalizationProxy.instance.GetKey("Home.OtherMenu." + item.ToString()) + " is not implemented yet",
                    OnClickDialogOk,
                    null);
                DialogOk.Create(gameObject, infoDefault);
                break;
        }
    }

    private void ShowPointEventDialog()
    {
        ClientPointTransfer pointTransferEvent = PointTransferProxy.instance.GetClientPointTransfer();
        DialogIdPassword.InitParam info = DialogIdPassword.InitParam.Create(
            DialogIdPassword.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("PointEvent.ClaimReward"),
            LocalizationProxy.instance.GetKey("PointEvent.ClaimRewardMessage"),
            OnClickDialogIdPassword);
        // The info button appears only when a point-transfer event exists and its webview URL is
        // non-empty. OnInfoButtonPressed then uses that same URL.
        if (pointTransferEvent != null && !string.IsNullOrEmpty(pointTransferEvent.eventMeta.webview))
        {
            info.showInfoButton = true;
            info.infoCallback = OnInfoButtonPressed;
        }
        info.buttonLeft = LocalizationProxy.instance.GetKey("Common.Back");
        info.buttonRight = LocalizationProxy.instance.GetKey("Common.Ok");
        // The ID field starts empty and editable, so the user types the source account ID.
        info.id = string.Empty;
        info.id_editable = true;
        dialogIdPassword = DialogIdPassword.Create(gameObject, info);
    }

    private void OnInfoButtonPressed(System.Object param)
    {
        // The event is fetched again here instead of being kept. This button only exists when
        // ShowPointEventDialog found an event with a webview URL.
        ClientPointTransfer pointTransferEvent = PointTransferProxy.instance.GetClientPointTransfer();
        InfoWebViewDialog.InitParam webViewInitParam = InfoWebViewDialog.InitParam.Create(
            InfoWebViewDialog.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("PointEvent.ClaimReward"),
            LocalizationProxy.instance.GetKey("Common.Close"),
            OnInfoWebViewButton,
            pointTransferEvent.eventMeta.webview,
            true, "Normal");
        infoWebViewDialog = InfoWebViewDialog.Create(
                SceneManager.instance.GetNowSceneGameObject(), webViewInitParam);
    }

    private void OnCommunityButtonPressed()
    {
        string url = TutorialProxy.instance.GetLinkUrl("cs-website");
        // The user query string is appended straight onto the configured URL, and the full result
        // is logged. The Contact entry below uses the same pattern with the support link.
        string communitySite = url + UserProxy.instance.GetQuery();
        DebugUtils.LogInfo<string>("Access Community site by ---> " + communitySite,
                                                                    DebugUtils.Hockey.SEND_NEVER);
        InfoWebViewDialog.InitParam webViewInitParam = InfoWebViewDialog.InitParam.Create(
            InfoWebViewDialog.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("Home.OtherMenu.Community"),
            LocalizationProxy.instance.GetKey("Common.Close"),
            OnInfoWebViewButton,
            communitySite,
            true, "Normal");
        infoWebViewDialog = InfoWebViewDialog.Create(
            SceneManager.instance.GetNowSceneGameObject(), webViewInitParam);
    }

    private void OnContactButtonPressed()
    {
        string url = TutorialProxy.instance.GetLinkUrl("user-support");
        string userSupport = url + UserProxy.instance.GetQuery();
        DebugUtils.LogInfo<string>("Access User Support site by ---> " + userSupport,
                                                                    DebugUtils.Hockey.SEND_NEVER);
        InfoWebViewDialog.InitParam webViewInitParam = InfoWebViewDialog.InitParam.Create(
            InfoWebViewDialog.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("Home.OtherMenu.Contact"),
            LocalizationProxy.instance.GetKey("Common.Close"),
            OnInfoWebViewButton,
            userSupport,
            true, "Normal");
        infoWebViewDialog = InfoWebViewDialog.Create(
                SceneManager.instance.GetNowSceneGameObject(), webViewInitParam);
    }

    private void OnClickDialogIdPassword(System.Object param)
    {
        var pressedButton = (DialogBase.ButtonPosition)param;
        // ID and password are read before the button is checked, so they are read even when the
        // user presses Back.
        string id = dialogIdPassword.GetIDWithoutPrefix();
        string password = dialogIdPassword.GetPassword();
        switch (pressedButton)
        {
            // Only the right (OK) button sends the request. The callbacks are registered first so
            // the result reaches this scene. The dialog stays open until OnRewardClaimed or
            // OnRewardFailed closes it.
            case DialogBase.ButtonPosition.Right:
                PointTransferProxy.instance.SetRequestCallback(OnRewardClaimed);
                PointTransferProxy.instance.SetFailedCallback(OnRewardFailed);
                PointTransferProxy.instance.GetPlayerTransferReward(id, password);
                break;
            default:
                dialogIdPassword.Close();
                break;
        }
    }

    private void OnRewardClaimed(HttpCommand command, object dto)
    {
        TransferPointsOutDto responseDto = (TransferPointsOutDto)dto;

        // A response with no rewards still counts as handled. The dialog then shows the reward
        // title with an empty message.
        bool claimSuccessful = responseDto.rewards.Count > 0;

        dialogIdPassword.Close();

        string message = string.Empty;

        if (claimSuccessful)
        {
            // Only the key of the first entry the enumerator yields is used. It names the event
            // whose title fills the success message.
            var enumerator = responseDto.rewards.GetEnumerator();
            enumerator.MoveNext();
            int eventId = enumerator.Current.Key;
            ClientPointTransfer pointTransferEvent = EventProxy.instance
                                                        .GetClientPointTransferEventById(eventId);
            string eventTitle = pointTransferEvent.titleText;
            message = LocalizationProxy.instance.GetKey(
                    "PointEvent.RewardMessage",
                    eventTitle);
        }

        string title = LocalizationProxy.instance.GetKey("PointEvent.RewardTitle");

        ShowRewardDialog(title, message);
    }

    /// <summary>
    /// Any failed request gets the same generic failure text, whatever error is passed in.
    /// </summary>
    private void OnRewardFailed(HttpResponseError err)
    {
        dialogIdPassword.Close();

        string title = LocalizationProxy.instance.GetKey("PointEvent.RewardFailedTitle");
        string message = LocalizationProxy.instance.GetKey("PointEvent.RewardFailed");

        ShowRewardDialog(title, message);
    }

    private void ShowRewardDialog(string title, string message)
    {
        // Built directly instead of through InitParam.Create, so size and any other unset fields
        // keep their InitParam defaults.
        DialogOk.InitParam info = new DialogOk.InitParam();
        info.message = message;
        info.title = title;
        info.callback = OnClickDialogOk;
        DialogOk.Create(SceneManager.instance.GetNowSceneUI(), info);
    }

    private void OnInfoWebViewButton(System.Object param)
    {
        infoWebViewDialog.Close();
    }

    public void OnClickDialogOk(System.Object param)
    {
        // Closes whichever dialog is current, not a specific one. This covers both the reward
        // result dialogs and the default-case dialog.
        DialogBase.CurrentClose();
    }
}
