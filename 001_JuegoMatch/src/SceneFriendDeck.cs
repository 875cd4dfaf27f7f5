/*
 * Shows a selected user's decks read-only and offers the friend action that fits
 * FriendProxy.friendDeckMode: approve or reject, send a request, a switched-off sent button, or
 * remove. InitDeck builds the WidgetTeamDeck options from FriendProxy's selected user and spawns
 * the widget, and IsFinishInitScene waits for it to load. Each action passes a guard flag, an
 * optional yes/no dialog, and a FriendProxy request whose complete and failed callbacks are
 * registered just before sending, then shows a one-button result dialog. Closing that dialog sets
 * isFinish and nextSceneName, and FinishScene despawns the widget and changes scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
    
public class SceneFriendDeck : SceneTop<SceneFriendDeck>
{
    enum Step {
        Init,
        Update,
        End,
    }
    
    Step		step;
    
    GameObject ui;
    
    /// <summary>
    /// Guards the approve, request and remove actions against repeat presses. It is set when one
    /// starts and cleared when its yes/no dialog is cancelled or its result dialog opens. Remove
    /// shares it with the next-button actions because Remove mode sets no next-button handler here.
    /// </summary>
    bool bNextButton;
    /// <summary>
    /// Same guard for the reject action on the middle button in Approve mode.
    /// </summary>
    bool bMiddleButton;

    /// <summary>
    /// Null when InitDeck returned early; otherwise the spawned deck view that FinishScene
    /// despawns.
    /// </summary>
    WidgetTeamDeck widgetTeamDeck;
    /// <summary>
    /// Most recently created dialog. The confirm handlers close it through this field, while result
    /// dialogs are closed through DialogBase.currentDialog.
    /// </summary>
    NormalDialog dialog;

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }
    
    protected override void InitScene()
    {
        // Fetched first because InitDeck spawns the widget under this root and every dialog is
        // created on it.
        ui = SingletonMono<SceneManager> .instance.GetNowSceneUI();
        
        InitDeck();
    }
    
    /// <summary>
    /// Reports isFinish, which the back button and the dialog callbacks set; the switch on step
    /// takes no action in any case.
    /// </summary>
    protected override bool UpdateScene()
    {
        switch(step) {
        case Step.Init:
            break;
            
        case Step.Update:
            break;
            
        case Step.End:
            break;
        }
        
        return isFinish;
    }
    
    protected override void FinishScene()
    {
        // Despawned before the scene change; it may still be null here on the early-exit path from
        // InitDeck.
        SpawnPoolUtility.SafeDespawn(widgetTeamDeck);
        SingletonMono<SceneManager> .instance.ChangeScene(nextSceneName, true);
    }
    
    ////////////////////////////////////////////////////////////////////////////////////

    private void InitDeck()
    {
        WidgetTeamDeck.Options options = new WidgetTeamDeck.Options();

        // With no selected user or no decks the widget is never spawned, so widgetTeamDeck stays
        // null and the scene goes back to the last scene.
        if(SingletonMono<FriendProxy>.instance.selectedPlayers == null || SingletonMono<FriendProxy>.instance.selectedPlayers.decks == null) {
            isFinish = true;
            nextSceneName = SingletonMono<SceneManager> .instance.PeekLastScene();
            return;
        }
            
        options.isHideBonusEffects = true;

        // The selected user's decks go through MatchProxy to produce the int-keyed deck dictionary
        // the widget takes.
        Dictionary<int, FOX3api.Deck> opponentDecks = SingletonMono<MatchProxy>.instance.GetOpponentDecksForTeamDeckScreen(SingletonMono<FriendProxy>.instance.selectedPlayers.decks);
        options.decks = opponentDecks;

        options.playersByInventoryId = SingletonMono<FriendProxy>.instance.selectedPlayers.playersByInventoryId;
        options.backButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Footer.BackButton");
        // Back is wired in every mode and leaves to the last scene.
        options.backButtonPressed = OnBackButtonPressed;
        
        // Only the buttons assigned for the current mode get handlers. Remove sets just the middle
        // button, Request and Sent set just the next button, and Approve sets both.
        switch (SingletonMono<FriendProxy>.instance.friendDeckMode) {
        case FriendProxy.FriendDeckMode.Approve:
            options.middleButtonPressed = OnRejectButtonPressed;
            options.middleButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("FriendFooter.Reject");
            options.nextButtonPressed =OnApproveButtonPressed;
            options.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("FriendFooter.Approve");
            options.backgroundType = PlayerItemEnums.BackgroundTypes.RED;
            break;
            
        case FriendProxy.FriendDeckMode.Request:
            options.nextButtonPressed = OnRequestButtonPressed;
            options.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("FriendFooter.Request");
            options.backgroundType = PlayerItemEnums.BackgroundTypes.RED;
            break;
            
        case FriendProxy.FriendDeckMode.Sent:
            options.nextButtonPressed = (object param) => {};                   // DO NOTHING WHEN PUSHED
            options.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("FriendFooter.Sent");
            options.backgroundType = PlayerItemEnums.BackgroundTypes.RED;
            break;
            
        case FriendProxy.FriendDeckMode.Remove:
            options.middleButtonPressed = OnRemoveButtonPressed;
            options.middleButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("FriendFooter.Remove");
            options.backgroundType = PlayerItemEnums.BackgroundTypes.GREEN;
            break;
        }

        options.autoButtonPressed = null;
        options.isEditable = false;
        options.isLongTappable = true;
        options.isDeckSelectable = false;
        options.matchResultPlayerData = null;
        options.noticeText = null;
        options.startDeckId = 1;
        options.clubName = SingletonMono<FriendProxy>.instance.GetSelectedFriendClubName();
        
        // Spawned only after all options are filled; IsFinishInitScene reports init done once this
        // widget says it is loaded.
        widgetTeamDeck = WidgetTeamDeck.Spawn(ui.transform, options);
        // The next button is switched on in every mode except Sent, whose handler does nothing.
        widgetTeamDeck.widgetCommonFooter.SetNextButtonState(SingletonMono<FriendProxy>.instance.friendDeckMode != FriendProxy.FriendDeckMode.Sent);
        
        SingletonMono<TransitionManager> .instance.PlayLoadingAnimation();
    }
    protected override bool IsFinishInitScene()
    {
        // True at once on the early-exit path where no widget was spawned, so the scene can go on
        // to finish; otherwise waits until the widget is loaded.
        return widgetTeamDeck == null || widgetTeamDeck.IsWidgetLoaded;
    }
    /// <summary>
    /// Closes the current result dialog and leaves to the last scene from its close callback. A
    /// non-null param comes from a result dialog's button, while FailedCallback passes null, which
    /// skips the ranking cache update.
    /// </summary>
    void OnDialogButtonPressed(object param)
    {
        // Returns without closing anything once the scene is already leaving.
        if (isFinish) {
            return;
        }

        DialogBase.currentDialog.Close((_param) => {
            // The cached friend status is only written when the previous scene is the league
            // ranking, so that list reflects the change, and only for a real dialog button.
            if(SingletonMono<SceneManager>.instance.GetPrevSceneName() == SceneManager.SceneName.LeagueRankMatchRanking && param != null) {
                switch(SingletonMono<FriendProxy>.instance.friendDeckMode) {
                case FriendProxy.FriendDeckMode.Approve:
                   SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.UpdateFriendStatus(SingletonMono<FriendProxy>.instance.selectedId,FOX3api.FriendStatus.FRIEND);
                    break;
                
                case FriendProxy.FriendDeckMode.Request:
                case FriendProxy.FriendDeckMode.Sent:
                       SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.UpdateFriendStatus(SingletonMono<FriendProxy>.instance.selectedId,FOX3api.FriendStatus.REQUEST_SENT);
                    break;
                    
                case FriendProxy.FriendDeckMode.Remove:
                        SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.UpdateFriendStatus(SingletonMono<FriendProxy>.instance.selectedId,FOX3api.FriendStatus.NONE);            
                    break;
                }
            }
            // isFinish and the target are set inside the close callback, so the scene leaves only
            // after the dialog has finished closing.
            isFinish = true;
            nextSceneName = SingletonMono<SceneManager>.instance.PeekLastScene();
        });
    }

    ////////////////////////
    //フレンドリクエスト操作系//
    ////////////////////////
    void OnRemoveButtonPressed(object param)
    {
        // Opens the confirm dialog only when no action is in progress. The flag stays set until
        // the dialog is cancelled or the remove succeeds.
        if(bNextButton == false) {
            ConfirmRemove();
            bNextButton = true;
        }
    }
    void ConfirmRemove()
    {
        // Two-button confirm dialog. Both buttons call OnDialogConfirmRemove, which tells them
        // apart by the param string.
        NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.Two,
                                                                         DialogBase.InitParam.defaultSize,
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.HeaderRemove"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.MessageYNRemove"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("Common.No"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),   
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.YesRemove"),
                                                                         OnDialogConfirmRemove,   //左ボタンコールバック
                                                                         OnDialogConfirmRemove,   //右ボタンコールバック
                                                                         "Normal");
        // Kept in dialog so OnDialogConfirmRemove can close it.
        dialog = NormalDialog.Create(ui, initParam);
    }
    
    private void OnDialogConfirmRemove(object param)
    {
        DebugUtils.Log("OnDialogConfirmRemove:" + param.ToString());
        
        // Only the right button confirms. The callbacks are registered right before SendRemove so
        // that the reply on the shared FriendProxy reaches this scene's handlers.
        if(param.ToString() == "Right") {           // ExtButtonのArgがstringでしか渡されないので・・・
            SingletonMono<FriendProxy>.instance.SetCompleteCallback(CallbackRemove);
            SingletonMono<FriendProxy>.instance.SetFailedCallback(FailedCallback);
            SingletonMono<FriendProxy>.instance.SendRemove(SingletonMono<FriendProxy>.instance.selectedId);
        }
        else {
            // Cancelling frees the button so Remove can be pressed again.
            bNextButton = false;
        }
        
        // The confirm dialog closes in both cases; on confirm, the result dialog follows from
        // CallbackRemove.
        dialog.Close();
    }
    private void FailedCallback(object param)
    {
        // A failed request leaves the scene by the same path as a result dialog, with a null param
        // so the ranking cache stays unchanged.
        OnDialogButtonPressed(null);
    }
    private void CallbackRemove(HttpCommand command, System.Object result)
    {
        // One-button result dialog whose OK goes to OnDialogButtonPressed, which closes it and
        // leaves the scene.
        NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.One,
                                                                         DialogBase.InitParam.defaultSize,
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.HeaderRemove"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.MessageRemove"), "",
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),
                                                                         "",
                                                                         OnDialogButtonPressed,
                                                                         null,
                                                                         "Normal");
        
        dialog = NormalDialog.Create(ui, initParam);
        // Reset once the result dialog is shown; from then on the isFinish check in
        // OnDialogButtonPressed stops a second exit.
        bNextButton = false;
    }
    

    ////////////////

    void ConfirmReject()
    {
        // Mirrors ConfirmRemove with the reject texts, routing both buttons to
        // OnDialogConfirmReject.
        NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.Two,
                                                                         DialogBase.InitParam.defaultSize,
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.HeaderReject"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.MessageYNReject"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("Common.No"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),   
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.YesReject"),
                                                                         OnDialogConfirmReject,   //左ボタンコールバック
                                                                         OnDialogConfirmReject,   //右ボタンコールバック
                                                                         "Normal");
        dialog = NormalDialog.Create(ui, initParam);
    }
    
    private void OnDialogConfirmReject(object param)
    {
        DebugUtils.Log("OnDialogConfirmRemove:" + param.ToString());
        
        // Right confirms and sends the reject for selectedId; the left button only frees
        // bMiddleButton.
        if(param.ToString() == "Right") {           // ExtButtonのArgがstringでしか渡されないので・・・
            SingletonMono<FriendProxy>.instance.SetCompleteCallback(CallbackReject);
            SingletonMono<FriendProxy>.instance.SetFailedCallback(FailedCallback);
            SingletonMono<FriendProxy>.instance.SendReject(SingletonMono<FriendProxy>.instance.selectedId);
        }
        else {
            bMiddleButton = false;
        }
        
        dialog.Close();
    }
    void OnRejectButtonPressed(object param)
    {
        // Keeps a second press from stacking another confirm dialog while one is open.
        if(bMiddleButton == false) {
            ConfirmReject();
            bMiddleButton = true;
        }
    }
    private void CallbackReject(HttpCommand command, System.Object result)
    {
        // Result dialog for a successful reject, closed and left through OnDialogButtonPressed.
        NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.One,
                                                                         DialogBase.InitParam.defaultSize,
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.HeaderReject"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.MessageReject"), "",
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"), 
                                                                         "",
                                                                         OnDialogButtonPressed, //左ボタンコールバック
                                                                         null,                     //右ボタンコールバック
                                                                         "Normal");
        
        dialog = NormalDialog.Create(ui, initParam);
        bMiddleButton = false;
    }
    void OnApproveButtonPressed(object param)
    {
        if(bNextButton == false) {
            // With the friend count at the limit or above it, no request is sent and only a limit
            // dialog is shown. Its OK leaves the scene through OnDialogButtonPressed with a
            // null param, so the ranking cache is not changed.
            if(SingletonMono<FriendProxy>.instance.nowFriendNum >= SingletonMono<FriendProxy>.instance.friendLimit) {
                NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.One,
                                                                                 DialogBase.InitParam.defaultSize,
                                                                                 SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.HeaderLimit"),
                                                                                 SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.MessageLimitMeApprove"),  "",
                                                                                 SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"), 
                                                                                 "",   
                                                                                 FailedCallback,
                                                                                 null,
                                                                                 "Normal");
                dialog = NormalDialog.Create(ui, initParam);
            }
            else {
                // Below the limit, the approve is sent for selectedId with this scene's callbacks.
                // For example, with friendLimit 50 and nowFriendNum 49 the request goes out, but
                // at 50 the limit dialog shows instead.
                SingletonMono<FriendProxy>.instance.SetCompleteCallback(CallbackApprove);
                SingletonMono<FriendProxy>.instance.SetFailedCallback(FailedCallback);
                SingletonMono<FriendProxy>.instance.SendApprove(SingletonMono<FriendProxy>.instance.selectedId);
            }
            
            // Set in both branches. CallbackApprove clears it, while the limit dialog leaves the
            // scene with it still set.
            bNextButton = true;
        }
    }
    private void CallbackApprove(HttpCommand command, System.Object result)
    {
        NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.One,
                                                                         DialogBase.InitParam.defaultSize,
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.HeaderApprove"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.MessageApprove"),  "", 
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"), 
                                                                         "",       
                                                                         OnDialogButtonPressed,
                                                                         null,
                                                                         "Normal");
        
        dialog = NormalDialog.Create(ui, initParam);
        bNextButton = false;
    }
    void OnRequestButtonPressed(object param)
    {
        if(bNextButton == false) {
            // Same limit check as approve with a different message. Its OK also runs
            // FailedCallback and leaves the scene.
            if(SingletonMono<FriendProxy>.instance.nowFriendNum >= SingletonMono<FriendProxy>.instance.friendLimit) {
                NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.One,
                                                                         DialogBase.InitParam.defaultSize,
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.HeaderLimit"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.MessageLimitMe"),  "",
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),  "",    
                                                                         FailedCallback,
                                                                         null,
                                                                         "Normal");
                dialog = NormalDialog.Create(ui, initParam);
            }
            else {
                SingletonMono<FriendProxy>.instance.SetCompleteCallback(CallbackRequest);
                SingletonMono<FriendProxy>.instance.SetFailedCallback(FailedCallback);
                SingletonMono<FriendProxy>.instance.SendRequest(SingletonMono<FriendProxy>.instance.selectedId);
            }
            bNextButton = true;
        }
    }
    
    private void CallbackRequest(HttpCommand command, System.Object result)
    {
        // Clears the ID that the search scene's OnButtonSearch kept, once the request has gone
        // through.
        SingletonMono<FriendProxy>.instance.keepSearchId = string.Empty;
        // Unlike the other result dialogs, OK here goes to OnDialogButtonRequest, which chooses
        // its own return target.
        NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.One,
                                                                         DialogBase.InitParam.defaultSize, 
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.HeaderRequest"),
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("FriendDialog.MessageRequest"),  "",
                                                                         SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"), "",
                                                                         OnDialogButtonRequest,
                                                                         null,
                                                                         "Normal");
        dialog = NormalDialog.Create(ui, initParam);
        
        bNextButton = false;
    }
    
    /// <summary>
    /// Closes the request result dialog and rolls back to where the request came from. If the
    /// previous scene was the league ranking, it first marks the user REQUEST_SENT in that cache
    /// and returns there; otherwise it returns to the friend search.
    /// </summary>
    void OnDialogButtonRequest(object param)
    {
        if (isFinish) {         // 2度押し防止
            return;
        }

        DialogBase.currentDialog.Close((_param) => {
            if(SingletonMono<SceneManager>.instance.GetPrevSceneName() == SceneManager.SceneName.LeagueRankMatchRanking) {
                SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.UpdateFriendStatus(SingletonMono<FriendProxy>.instance.selectedId,FOX3api.FriendStatus.REQUEST_SENT);
                nextSceneName = SceneManager.SceneName.LeagueRankMatchRanking;
            }
            else {
                nextSceneName = SceneManager.SceneName.FriendSearch;
            }
            
            isFinish = true; 
            // Unlike the other exits, which take PeekLastScene as the target, this one names the
            // scene and calls RollbackScene on it directly.
            SingletonMono<SceneManager> .instance.RollbackScene(nextSceneName);
        });
    }
    

    ////////////////////////

    void OnBackButtonPressed(object param)
    {
        if (isFinish) {         // 2度押し防止
            return;
        }
        
        // Target is the last scene, so back returns wherever the user came from.
        isFinish = true;
        nextSceneName = SingletonMono<SceneManager> .instance.PeekLastScene();
    }
}
