/*
 * Shows the friend-invitation and serial-code entry screen. Server config flags decide its title
 * and which widgets it contains. Submitting a friend ID calls AcceptUserInvite through
 * SocialProxy. Results arrive in SocialProxyCallback, which is registered in InitScene and cleared
 * in FinishScene. The callback opens an OK dialog. After an accepted invite, that dialog returns
 * to the previous scene when closed.
 */
using System;

using FOX3api;
using UnityEngine;
using Torravan;

// SceneHomeSerialCode
public class SceneHomeSerialCode : SceneTop<SceneHomeSerialCode>
{
    // ======================================================================
    // types

    // ステップ
    enum Step
    {
        Init,
        Wait,
        End,
    }

    // ======================================================================
    // variables

    Step step = Step.Init;

    /// <summary>
    /// Holds the last OK dialog created by SocialProxyCallback, so the dialog button handlers close
    /// that one.
    /// </summary>
    DialogBase dialog;

    // ======================================================================
    // implement SceneTop

    // 初期化
    protected override void InitScene()
    {
        var go = SceneManager.instance.GetNowSceneUI();

        Menu.MenuBG.instance.ShowBackground(SceneHome.GetBgFilename(GameHome.Page.Home), true);
        Header.MenuHeader.ShowInGameObject(
                    SceneManager.instance.GetNowSceneUI(), false);

        ServerMasterDatabase serverMasterDatabase = ServerMasterData.GetDatabase();
        Boolean disableFriendInvite = serverMasterDatabase.ConfigGame.configClientParams.disableFriendInvite;
        Boolean disableSerialCode = serverMasterDatabase.ConfigGame.configClientParams.disableSerialCode;
        // The title follows the same flag table as the menu label. When both features are
        // disabled, no branch sets it and it stays empty.
        String pageTitle = string.Empty;
        if (disableFriendInvite)
        {
            if (disableSerialCode)
            {
            }
            else
            {
                pageTitle = LocalizationProxy.instance.GetKey("Home.OtherMenu.SerialCode");
            }
        }
        else
        {
            if (disableSerialCode)
            {
                pageTitle = LocalizationProxy.instance.GetKey("Home.OtherMenu.InviteCode");
            }
            else
            {
                pageTitle = LocalizationProxy.instance.GetKey("Home.OtherMenu.InviteSerialCode");
            }
        }

        WidgetCommonTitleBar.Create(go, "Icons_Other", pageTitle);

        var optionsFooter = new WidgetCommonFooter.Options();
        optionsFooter.backButtonPressed = OnBackButtonCallBack;
        optionsFooter.backButtonLabel = LocalizationProxy.instance.GetKey("Home.OtherMenu.Back");
        WidgetCommonFooter.Create(go, optionsFooter);

        var scrollView = SceneManager.instance.GetNowSceneUI().transform.FindChild(
                            "ScrollFrame/ScrollView").gameObject;
        var uiScrollView = scrollView.GetComponent<UIScrollView>();
        WidgetCommonScrollView.AdjustMovement(uiScrollView);

        var table = SceneManager.instance.GetNowSceneUI().transform.FindChild(
                            "ScrollFrame/ScrollView/Table").gameObject;
        var uiTable = table.GetComponent<UITable>();

        if (disableFriendInvite)
        {
            // do not show invite friend code
        }
        else
        {
            var initParam = WidgetInvitationCode.InitParam.Create(
                LocalizationProxy.instance.GetKey("Home.OtherMenu.InvitationCode.Title"),
                LocalizationProxy.instance.GetKey("Home.OtherMenu.InvitationCode.InviteesID"),
                OnButtonSubmit);

            WidgetInvitationCode.Create(table, initParam);
        }

        if (disableSerialCode)
        {
            // do not show serial code
        }
        else
        {
            // One serial-code widget is added per event, keyed by the event's id. A null list adds
            // none.
            var serialCodeEvents = EventProxy.instance.GetSerialCodeEvents();
            if (serialCodeEvents != null)
            {
                foreach (var serialCodeEvent in serialCodeEvents)
                {
                    WidgetSerialCode.Setup(table, serialCodeEvent.titleText, serialCodeEvent.id);
                }
            }
        }

        // Layout and scroll reset run after every optional widget is added, so a missing widget
        // leaves no gap.
        uiTable.Reposition();

        uiScrollView.ResetPosition();

        // SocialProxy
        SingletonMono<SocialProxy>.instance.SetEventCallback(SocialProxyCallback);
    }

    // 更新
    protected override bool UpdateScene()
    {
        return isFinish;
    }

    private void OnButtonSubmit(string id)
    {
        SingletonMono<SocialProxy>.instance.AcceptUserInvite(id);
    }

    // 後始末
    protected override void FinishScene()
    {
        // Clearing the callback before ChangeScene makes sure no late response calls into this
        // scene.
        SingletonMono<SocialProxy>.instance.SetEventCallback(null);
        SceneManager.instance.ChangeScene(nextSceneName);
    }

    // 戻るボタンのコールバック
    private void OnBackButtonCallBack(System.Object param)
    {
        // Returns to whichever scene opened this one, instead of a fixed scene.
        nextSceneName = SceneManager.instance.GetPrevSceneName();
        isFinish = true;
    }

    public void DialogCloseCallback(System.Object param)
    {
        OnBackButtonCallBack(param);
    }

    public void OnClickDialogOkAndExit(System.Object param)
    {
        // Leaves the scene only after the dialog has finished closing, via DialogCloseCallback.
        dialog.Close(DialogCloseCallback);
    }

    public void OnClickDialogOk(System.Object param)
    {
        dialog.Close();
    }

    private void SocialProxyCallback(HttpCommand command, object baseDto)
    {
        DebugUtils.Log<string>("SocialProxyCallback:" + command, DebugUtils.Hockey.SEND_NEVER);
        switch (command)
        {
            case HttpCommand.accept_user_invite:
                {
                    DialogOk.InitParam info = DialogOk.InitParam.Create(
                        DialogOk.InitParam.defaultSize,
                        LocalizationProxy.instance.GetKey("Home.OtherMenu.InvitationCode.Dialog.Accepted.Title"),
                        LocalizationProxy.instance.GetKey("Home.OtherMenu.InvitationCode.Dialog.Accepted.Message").Replace("\\n", "\n"),
                        OnClickDialogOkAndExit,
                        null);
                    dialog = DialogOk.Create(gameObject, info);
                    break;
                }
            case HttpCommand.serial_code_claim:
                {
                    DialogOk.InitParam info = DialogOk.InitParam.Create(
                        DialogOk.InitParam.defaultSize,
                        LocalizationProxy.instance.GetKey("Home.OtherMenu.SerialCode.Dialog.Accepted.Title"),
                        LocalizationProxy.instance.GetKey("Home.OtherMenu.SerialCode.Dialog.Accepted.Message").Replace("\\n", "\n"),
                        OnClickDialogOk,
                        null);
                    dialog = DialogOk.Create(gameObject, info);
                }
                break;
        }
    }
}
