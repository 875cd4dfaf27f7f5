/*
 * Runs the team-deck editing screen. It builds a WidgetTeamDeck from DeckProxy's editing decks and
 * routes that widget's buttons to the handlers here. It also registers OnHttpSuccess and
 * OnHttpFailed with DeckProxy, so each server reply drives the next step of a flow. Saving sends
 * one change request at a time: each change_formation success counts up numDecksUpdated and sends
 * the next queued DeckChangeInDto, and after the last one the rating change is checked before
 * leaving or, for a save made while switching decks, refreshing and fading to the other deck. An
 * auto_formation reply spawns a second, read-only widget that is cross-faded over the main one for
 * Yes/No confirmation. Leaving sets isFinish and nextSceneName, which UpdateScene and FinishScene
 * use to despawn the widgets and change scene.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using UnityEngine;
using Menu;
using Torravan;

public class SceneTeamDeck : SceneTop<SceneTeamDeck>
{
    /// <summary>
    /// Main editable widget. InitTeamDeck spawns it once, then reactivates and reinitialises the
    /// same instance on later calls.
    /// </summary>
    private WidgetTeamDeck widgetTeamDeck;
    /// <summary>
    /// Read-only preview of the auto-arranged deck. It is spawned on each auto_formation reply and
    /// shown in place of widgetTeamDeck until Yes or No is pressed.
    /// </summary>
    private WidgetTeamDeck widgetAutoDeck;

    private PlayerTeamDecksFadeOutIn playerItemFader;

    /// <summary>
    /// Records which widget the current cross-fade is revealing; OnFadeOutFinished reads it to hide
    /// the other widget.
    /// </summary>
    private bool isAutoWidget;
    /// <summary>
    /// Debounce flag for the middle button, cleared 0.5 s later by ResetMiddlePressed.
    /// </summary>
    private bool isMiddlePressed;
    /// <summary>
    /// True when saving started from a deck button rather than Next. In that case the success
    /// handler refreshes and fades to the pressed deck instead of leaving the scene.
    /// </summary>
    private bool isTemporaryChange;
    /// <summary>
    /// Pending deck updates for one save; numDecksUpdated is both the count of replies received and
    /// the index of the next entry to send.
    /// </summary>
    private List<DeckChangeInDto> deckChangeInDtos;

    private int numDecksUpdated;
    /// <summary>
    /// Read from MatchProxy when the scene object is constructed. It is later overwritten with the
    /// shown deck when an auto deck is accepted, so InitTeamDeck reopens the same deck.
    /// </summary>
    private int teamDeckId = MatchProxy.instance.ChosenDeckId;
    private int deckPressedId;

    /// <summary>
    /// Optimization type from the last auto-deck request. It is applied to the header and to the
    /// deck only when the auto deck is accepted.
    /// </summary>
    private OptimizationType currentType;

    /// <summary>
    /// Registers the DeckProxy callbacks here, before any button can issue a change or auto
    /// request, so every reply reaches this scene.
    /// </summary>
    protected override void InitScene ()
    {
        InitTeamDeck();
        playerItemFader = GameObjectHelper.TryAddComponent<PlayerTeamDecksFadeOutIn>(gameObject);
        DeckProxy.instance.SetCompleteCallback(OnHttpSuccess);
        DeckProxy.instance.SetFailedCallback(OnHttpFailed);
        TransitionManager.instance.PlayLoadingAnimation();
        isMiddlePressed = false;
    }

    /// <summary>
    /// During the tutorial, the first guided step targets the middle button and the header box;
    /// otherwise the chemistry tutorial is advanced.
    /// </summary>
    protected override void FinishedFadeInScene()
    {
        if (!TutorialProxy.instance.IsTutorialFinished)
        {
            TutorialHelper.instance.ProgressTutorialIfTutorialMode(widgetTeamDeck.widgetCommonFooter.GetMiddleButtonWidget(), TutorialDelegate, widgetTeamDeck.widgetDeckHeader.GetTutorialBoxArea());
        }
        else
        {
            TutorialHelper.instance.ProgressChemistryTutorial();
        }
    }

    /// <summary>
    /// Decks come from GetEditingDecksAndReset. This also runs after an auto deck is accepted, at
    /// which point the editing deck already holds the auto result.
    /// </summary>
    private void InitTeamDeck()
    {
        GameObject rootNowScene = SceneManager.instance.GetNowSceneUI();

        WidgetTeamDeck.Options teamDeckOptions = new WidgetTeamDeck.Options();
        teamDeckOptions.decks = DeckProxy.instance.GetEditingDecksAndReset();
        teamDeckOptions.playersByInventoryId = DeckProxy.instance.GetLocalPlayersByInvId();

        teamDeckOptions.autoButtonPressed = OnAutoButtonPressed;
        teamDeckOptions.backButtonPressed = OnBackButtonPressed;
        teamDeckOptions.middleButtonPressed = OnMiddleButtonPressed;
        teamDeckOptions.middleButtonLabel = LocalizationProxy.instance.GetKey("TeamDeck.ReservePlayers");
        teamDeckOptions.nextButtonPressed = OnNextButtonPressed;
        teamDeckOptions.deckButtonPressed = OnDeckButtonPressed;
        teamDeckOptions.trainingButtonPressed = OnTrainingButtonPressed;
        teamDeckOptions.isEditable = true;
        teamDeckOptions.isDeckSelectable = true;
        teamDeckOptions.startDeckId = teamDeckId;
        teamDeckOptions.backgroundType = PlayerItemEnums.BackgroundTypes.DEFAULT;
        teamDeckOptions.clubName = UserProxy.instance.GetLocalClubName();

        if (!TutorialProxy.instance.IsTutorialFinished)
        {
            // Drag events are hooked only during the tutorial, which DragEventDelegate asserts.
            teamDeckOptions.DragEventDelegate = DragEventDelegate;
        }

        if (widgetTeamDeck == null)
        {
            widgetTeamDeck = WidgetTeamDeck.Spawn(rootNowScene.transform, teamDeckOptions);
        }
        else
        {
            widgetTeamDeck.gameObject.SetActive(true);
            widgetTeamDeck.Init(teamDeckOptions);
        }

        widgetTeamDeck.PlayDefaultCaptainChant(SceneManager.instance.GetPrevSceneName());
    }

    /// <summary>
    /// Runs on an auto_formation reply, after DeckProxy has filled the local editing deck. It shows
    /// the proposed deck read-only with bad positions forced visible, and a header comparing it
    /// with the deck currently shown in the main widget.
    /// </summary>
    private void InitAutoDeck()
    {
        GameObject rootNowScene = SceneManager.instance.GetNowSceneUI();

        WidgetTeamDeck.Options options = new WidgetTeamDeck.Options();
        Dictionary<int, Deck> autoDeck = DeckProxy.instance.GetChosenLocalDeck(DeckProxy.instance.EditingDeckId);
        autoDeck[1].deckName = widgetTeamDeck.Decks[widgetTeamDeck.GetCurrentDeckId()].deckName;

        options.decks = DeckProxy.instance.GetChosenLocalDeck(DeckProxy.instance.EditingDeckId);
        options.playersByInventoryId = DeckProxy.instance.GetLocalPlayersByInvId();
        options.backButtonPressed = OnAutoBackButtonPressed;
        options.nextButtonPressed = OnAutoNextButtonPressed;
        options.backButtonLabel = LocalizationProxy.instance.GetKey("Common.No");
        options.nextButtonLabel = LocalizationProxy.instance.GetKey("Common.Yes");
        options.noticeText = LocalizationProxy.instance.GetKey("TeamDeck.AutoDeckConfirm");
        options.isEditable = false;
        options.isForceShowBadIcons = true;
        options.backgroundType = PlayerItemEnums.BackgroundTypes.DEFAULT;
        options.clubName = UserProxy.instance.GetLocalClubName();
        
        widgetAutoDeck = WidgetTeamDeck.Spawn(rootNowScene.transform, options);
        widgetAutoDeck.widgetDeckHeader.CompareDecks(widgetTeamDeck.Decks[widgetTeamDeck.GetCurrentDeckId()], 
                                                     DeckProxy.instance.GetLocalDeck(DeckProxy.instance.EditingDeckId), null, false);
        widgetAutoDeck.widgetDeckHeader.SetAutoDeckText(currentType);
        widgetAutoDeck.HighlightBadPositions();
        // Fades from the main widget to this preview; input stays masked until the fade-in ends.
        StartFadeAnimation(true);
    }

    /// <summary>
    /// Both fader callbacks are reassigned on every call because FadeOutInMainDeck points the same
    /// fader at other handlers. The collision mask blocks input until OnFadeInFinished.
    /// </summary>
    private void StartFadeAnimation(bool isAuto)
    {
        playerItemFader.FadeInFinishedCallback = OnFadeInFinished;
        playerItemFader.FadeOutFinishedCallback = OnFadeOutFinished;

        isAutoWidget = isAuto;

        if (isAuto)
        {
            playerItemFader.FadeOutInTeamDecks(widgetTeamDeck, widgetAutoDeck);
        }
        else
        {
            playerItemFader.FadeOutInTeamDecks(widgetAutoDeck, widgetTeamDeck);
        }

        MenuCollisionMask.instance.On();
    }

    private void OnFadeOutFinished()
    {
        if (isAutoWidget)
        {
            widgetTeamDeck.gameObject.SetActive(false);
        }
        else
        {
            widgetAutoDeck.gameObject.SetActive(false);
        }
    }

    private void OnFadeInFinished()
    {
        MenuCollisionMask.instance.Off();
        // Buttons are re-enabled on both widgets because either one may be the widget now showing.
        widgetAutoDeck.EnableAllButtons();
        widgetTeamDeck.EnableAllButtons();
    }

    /// <summary>
    /// No: RestoreLocalDecks drops the auto result from the local decks, then the view fades back
    /// to the main widget.
    /// </summary>
    private void OnAutoBackButtonPressed(object param)
    {
        if (widgetAutoDeck == null)
        {
            return;
        }

        DeckProxy.instance.RestoreLocalDecks();
        widgetAutoDeck.widgetCommonFooter.EnableFooterButtons();
        StartFadeAnimation(false);
    }

    /// <summary>
    /// Yes: the auto-arranged local deck becomes the editing deck, and InitTeamDeck rebuilds the
    /// main widget from it. teamDeckId is captured first so the same deck stays selected. The
    /// optimization type is stored on the deck so UpdateCurrentDeckId sends it with the next save.
    /// </summary>
    private void OnAutoNextButtonPressed(object param)
    {
        widgetAutoDeck.widgetCommonFooter.EnableFooterButtons();
        DeckProxy.instance.SetEditingDeck(DeckProxy.instance.GetLocalDeck(DeckProxy.instance.EditingDeckId));
        teamDeckId = widgetTeamDeck.GetCurrentDeckId();
        InitTeamDeck();
        widgetTeamDeck.widgetDeckHeader.SetAutoDeckText(currentType);
        widgetTeamDeck.Decks[widgetTeamDeck.GetCurrentDeckId()].optimizationType = currentType;
        widgetTeamDeck.UpdateReserves(false);
        widgetTeamDeck.HighlightBadPositions();
        StartFadeAnimation(false);
    }

    /// <summary>
    /// The base scene polls this before it treats initialisation as finished.
    /// </summary>
    protected override bool IsFinishInitScene()
    {
        return widgetTeamDeck.IsWidgetLoaded;
    }

    /// <summary>
    /// Advances the stored tutorial step first, then acts only on three steps. Step 4 targets the
    /// dragged player's widget, or resets the drag tutorial if that widget is missing. Step 7
    /// targets the drop target. Step 11 calls the widget's submit handler.
    /// </summary>
    private void TutorialDelegate(TutorialProxy.TUTORIAL_STEP currentStep)
    {
        TutorialProxy.instance.ProgressTutorial();
        switch (currentStep)
        {
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_4:
                if (TutorialHelper.instance.TutorialDragPlayerItem.PlayerPartsWidget != null)
                {
                    TutorialHelper.instance.ProgressTutorialIfTutorialMode(TutorialHelper.instance.TutorialDragPlayerItem.PlayerPartsWidget);
                }
                else
                {
                    TutorialHelper.instance.ResetDragDropTutorial();
                }
                break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_7:
                    TutorialHelper.instance.ProgressTutorialIfTutorialMode(TutorialHelper.instance.TutorialDropPlayerItem.PlayerPartsWidget);
                break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_11:
                widgetTeamDeck.OnClickSubmit(null);
                break;
        }
    }

    /// <summary>
    /// Tutorial-only drag handler. A successful drag from the list advances the tutorial. A failed
    /// drag destroys the dragged item, runs the middle-button handler and restarts the drag step.
    /// </summary>
    private void DragEventDelegate(PlayerItemDragDrop.DragData dragData)
    {
        DebugUtils.Assert(TutorialProxy.instance.IsTutorialFinished == false,
                            "don't use this delegate unless in tutorial");

        switch (dragData.draggingAction)
        {
            case PlayerItemDragDrop.DragOperation.DRAG_BEGIN:
                break;
            case PlayerItemDragDrop.DragOperation.DRAG_END:
                if (widgetTeamDeck.isDragFromListSuccess)
                {
                    TutorialHelper.instance.ProgressTutorial();
                }
                else
                {
                    Destroy(dragData.currentPlayerItem.gameObject);

                    if (!TutorialProxy.instance.IsTutorialFinished)
                    {
                        OnMiddleButtonPressed(null);
                        TutorialHelper.instance.ResetDragDropTutorial();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Opens the optimization-type dialog. Choosing a type goes to AutoDeckDialogCallback; backing
    /// out only re-enables the main widget's buttons.
    /// </summary>
    private void OnAutoButtonPressed(object param)
    {
        AutoDeckDialog.InitParam initParam = AutoDeckDialog.InitParam.Create(OnAutoBackButtonCallback, 
                                                                              AutoDeckDialogCallback);

        AutoDeckDialog.Create(SceneManager.instance.GetNowSceneUI(), initParam);
    }

    private void OnAutoBackButtonCallback(object param)
    {
        widgetTeamDeck.EnableAllButtons();
    }

    /// <summary>
    /// Pushes the widget's decks to DeckProxy so the auto request starts from the current unsaved
    /// edits. Input stays masked until the auto_formation reply has led through InitAutoDeck to
    /// OnFadeInFinished.
    /// </summary>
    private void AutoDeckDialogCallback(OptimizationType optimizationType)
    {
        DeckProxy.instance.SetEditingDecks(widgetTeamDeck.Decks);
        DeckProxy.instance.AutoDeck(DeckProxy.instance.EditingDeckId, optimizationType);
        currentType = optimizationType;
        MenuCollisionMask.instance.On();
    }

    /// <summary>
    /// Leaves for player training without saving. The touched player is recorded on
    /// PlayerListWindow and its inventory id handed to TrainingProxy.
    /// </summary>
    private void OnTrainingButtonPressed(Player player)
    {
        MenuCollisionMask.instance.On();

        PlayerListWindow.lastTouchedItem = player;
        TrainingProxy.instance.SetTrainingPlayerAndShowImmediately(player.inventoryId);
        isFinish = true;
        nextSceneName = SceneManager.SceneName.PlayerTraining;
    }

    /// <summary>
    /// Back sends nothing; it only checks the rating change, then leaves.
    /// </summary>
    private void OnBackButtonPressed(object param)
    {
        CheckTeamRatingChange( () => BackToPreviousScreen() );
    }

    /// <summary>
    /// Compares the potential rating of the current deck before editing with its rating now. If
    /// they differ, the callback is handed to the rating animation. If they are equal and the
    /// formation footer is showing, the formation view is closed and the callback is dropped.
    /// Otherwise the callback runs at once. Example: a rating of 75 before and 78 now animates 75
    /// to 78.
    /// </summary>
    private void CheckTeamRatingChange(Action callback)
    {
        // Buttons stay disabled for the animation; only the formation branch re-enables them here.
        widgetTeamDeck.DisableAllButtons();
        int deckId = widgetTeamDeck.GetCurrentDeckId();
        Deck originalDeck = DeckProxy.instance.GetLocalDeckBeforeEdit(deckId);
        Deck currentDeck = DeckProxy.instance.GetLocalDeck(deckId);
        int oldFormationRating = DeckProxy.instance.GetDeckPotentialRating(originalDeck);
        int newFormationRating = DeckProxy.instance.GetDeckPotentialRating(currentDeck);

        if (oldFormationRating != newFormationRating)
        {
            widgetTeamDeck.PlayTeamRatingChangeAnimation(oldFormationRating, newFormationRating, callback);
        }
        else if (widgetTeamDeck.IsFormationFooter)
        {
            widgetTeamDeck.OnClickFormation(null);
            widgetTeamDeck.EnableAllButtons();
            widgetTeamDeck.ResetFormationPositions();
        }
        else if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Fades the main widget out and back in so the deck switch happens while it is hidden;
    /// OnMainDeckFadeOutFinished performs the swap.
    /// </summary>
    private void FadeOutInMainDeck()
    {
        playerItemFader.FadeInFinishedCallback = OnMainDeckFadeInFinished;
        playerItemFader.FadeOutFinishedCallback = OnMainDeckFadeOutFinished;
        playerItemFader.FadeOutInTeamDeck(widgetTeamDeck);
        MenuCollisionMask.instance.On();
    }

    private void OnMainDeckFadeInFinished()
    {
        MenuCollisionMask.instance.Off();
    }

    /// <summary>
    /// Switches the active deck and respawns its players while the widget is invisible. If the deck
    /// now shown is not the match's chosen deck, the header compares the two.
    /// </summary>
    private void OnMainDeckFadeOutFinished()
    {
        Deck originalMainDeck = widgetTeamDeck.Decks[MatchProxy.instance.ChosenDeckId];
        widgetTeamDeck.ToggleActiveDeck();
        widgetTeamDeck.RespawnPlayerItemsInCurrentDeck();

        Deck currentDeck = widgetTeamDeck.Decks[widgetTeamDeck.GetCurrentDeckId()];

        if (originalMainDeck.deckId != currentDeck.deckId)
        {
            widgetTeamDeck.widgetDeckHeader.CompareDecks(originalMainDeck, currentDeck, null, false);
        }
    }

    /// <summary>
    /// With unsaved changes on the current deck, the user is asked to save and the save is marked
    /// temporary, so success fades to the other deck instead of leaving. With no changes, the fade
    /// starts at once.
    /// </summary>
    private void OnDeckButtonPressed(object param)
    {
        int deckId = widgetTeamDeck.GetCurrentDeckId();
        deckPressedId = ((Deck)param).deckId;
        DeckChangeInDto deckChangeInDto = widgetTeamDeck.GetCurrentDeckChangeDto(deckId);
        
        if (deckChangeInDto != null)
        {
            isTemporaryChange = true;
            deckChangeInDtos = new List<DeckChangeInDto>() { deckChangeInDto };
            PromptUserSaveCurrentDeck();
        }
        else
        {
            FadeOutInMainDeck();
        }
    }

    /// <summary>
    /// UpdateScene then returns true, and FinishScene changes to the scene returned by
    /// PeekLastScene.
    /// </summary>
    private void BackToPreviousScreen()
    {
        MenuCollisionMask.instance.Off();
        isFinish = true;
        nextSceneName = SceneManager.instance.PeekLastScene();
    }

    /// <summary>
    /// Ignored while the formation footer is showing or within 0.5 s of the last accepted press.
    /// </summary>
    private void OnMiddleButtonPressed(object param)
    {
        if (widgetTeamDeck.IsFormationFooter || isMiddlePressed)
        {
            return;
        }

        isMiddlePressed = true;
        widgetTeamDeck.OnReserveButtonPressed(param);
        // Invoke looks the method up by its name string, so renaming ResetMiddlePressed would
        // leave the flag set.
        Invoke("ResetMiddlePressed", 0.5f);
    }

    private void ResetMiddlePressed()
    {
        isMiddlePressed = false;
    }

    /// <summary>
    /// param is read as the list of changes to send. In the deck view, an empty list runs the Back
    /// flow, discards local edits and still sends the current deck. Several decks without
    /// isYesBackButton prompt the user to save; otherwise only the current deck is sent. In the
    /// formation view, Next closes the formation and resets the deck's optimization type to
    /// STANDARD.
    /// </summary>
    private void OnNextButtonPressed(object param)
    {
        CommMarkPanel.instance.SetDisp(true);
        widgetTeamDeck.DisableAllButtons();
        deckChangeInDtos = param as List<DeckChangeInDto>;
        // Reset here so OnHttpSuccess counts this save's replies from zero.
        numDecksUpdated = 0;
        isTemporaryChange = false;
        
        if (!widgetTeamDeck.IsFormationFooter)
        {
            if (deckChangeInDtos.Count == 0)
            {
                OnBackButtonPressed(null);
                DeckProxy.instance.RestoreLocalDecks();
                CommMarkPanel.instance.SetDisp(false);
                UpdateCurrentDeckId();
            }
            else if (widgetTeamDeck.Decks.Count > 1 && !widgetTeamDeck.isYesBackButton)
            {
                PromptUserSaveCurrentDeck();
            }
            else
            {
                UpdateCurrentDeckId();
            }
        }
        else
        {
            widgetTeamDeck.OnClickFormation(null);
            widgetTeamDeck.widgetDeckHeader.SetAutoDeckText(OptimizationType.STANDARD);
            widgetTeamDeck.Decks[widgetTeamDeck.GetCurrentDeckId()].optimizationType = OptimizationType.STANDARD;
            widgetTeamDeck.EnableAllButtons();
            CommMarkPanel.instance.SetDisp(false);
        }
    }

    /// <summary>
    /// Builds a change request from the widget's current deck and sends it; the reply arrives as
    /// change_formation. The deck is flagged as current and away only when requested and
    /// IsValidDeck passes, so an invalid deck is saved without being selected.
    /// </summary>
    private void UpdateCurrentDeckId(bool setAsCurrentDeck = true)
    {
        DeckChangeInDto deckChangeInDto = new DeckChangeInDto();
        deckChangeInDto.deckId = widgetTeamDeck.GetCurrentDeckId();
        Deck selectedDeck = widgetTeamDeck.Decks[deckChangeInDto.deckId];
        deckChangeInDto.captainInvId = selectedDeck.captainInvId;
        deckChangeInDto.formationId = selectedDeck.formationId;
        deckChangeInDto.playersInvIdToPositions = selectedDeck.playersInvIdToPositions;
        deckChangeInDto.substitutesByInvId = selectedDeck.substitutesByInvId;
        deckChangeInDto.type = selectedDeck.optimizationType;
        deckChangeInDto.deckName = selectedDeck.deckName;
        bool validDeck = DeckProxy.instance.IsValidDeck(selectedDeck);

        if (setAsCurrentDeck && validDeck)
        {
            deckChangeInDto.currentTeamDeck = true;
            deckChangeInDto.awayTeamDeck = true;
        }

        DeckProxy.instance.ChangeDeck(deckChangeInDto);
    }

    /// <summary>
    /// One button saves the current deck through UpdateCurrentDeckId, selecting it only if valid,
    /// and continues in OnHttpSuccess. The other reverts the deck name, reloads the decks and fades
    /// the main deck. The left button is disabled until the tutorial is finished.
    /// </summary>
    private void PromptUserSaveCurrentDeck()
    {
        string title = LocalizationProxy.instance.GetKey("Team.SaveDeckTitle");
        string message = LocalizationProxy.instance.GetKey("Team.SaveCurrentDeckChanges");
        DialogYesNo.InitParam param = 
            DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize, title,
                                          message, param2 => 
            {
                Deck currentDeck = widgetTeamDeck.Decks[widgetTeamDeck.GetCurrentDeckId()];
                bool setAsCurrentDeck = DeckProxy.instance.IsValidDeck(currentDeck);
                UpdateCurrentDeckId(setAsCurrentDeck);
                DialogBase.CurrentClose();
            }, param3 => 
            {
                DialogBase.CurrentClose();
                RestoreCurrentDeckOriginalName();
                RefreshDeckDataAndFadeMainDeck();
            });

        DialogYesNo dialog = DialogYesNo.Create (SceneManager.instance.GetNowSceneUI (), param);
        bool tutorialFinished = TutorialProxy.instance.IsTutorialFinished;
        dialog.SetEnabled(DialogBase.ButtonPosition.Left, tutorialFinished);
    }

    /// <summary>
    /// The first change_formation reply counts toward deckChangeInDtos, and later requests are
    /// taken by index from numDecksUpdated. Example: with 3 entries, reply 1 sends entry 1, reply 2
    /// sends entry 2, and reply 3 makes the count equal 3 and finishes.
    /// </summary>
    private void OnHttpSuccess(HttpCommand command, object result)
    {
        CommMarkPanel.instance.SetDisp (false);
        switch (command)
        {
            case HttpCommand.change_formation:
                ++numDecksUpdated;
                DebugUtils.Log(numDecksUpdated + " / " + deckChangeInDtos.Count + " update complete!", DebugUtils.Hockey.SEND_NEVER);
                if (numDecksUpdated == deckChangeInDtos.Count)
                {
                    CheckTeamRatingChange(() =>
                    {
                        if (!isTemporaryChange)
                        {
                            BackToPreviousScreen();
                        }
                    });

                    // For a temporary save, local data is reloaded and the pressed deck faded in.
                    // The count is cleared for the next save.
                    if (isTemporaryChange)
                    {
                        RefreshDeckDataAndFadeMainDeck();
                        numDecksUpdated = 0;
                    }
                }
                else
                {
                    if (deckChangeInDtos.Count == 0)
                        break;
                    DeckChangeInDto next = deckChangeInDtos[numDecksUpdated];
                    // A renamed current deck is sent with the name typed in the header.
                    if (next.deckId == widgetTeamDeck.GetCurrentDeckId() && widgetTeamDeck.widgetDeckHeader.DeckNameChanged)
                    {
                        next.deckName = widgetTeamDeck.widgetDeckHeader.CurrentDeckName;
                    }
                    DeckProxy.instance.ChangeDeck(deckChangeInDtos[numDecksUpdated]);
                }
                break;
            case HttpCommand.auto_formation:
                InitAutoDeck();
                break;
        }
    }

    /// <summary>
    /// For the three listed error types, the current deck's name is reverted and the widget
    /// reloaded while staying on the same deck. Any other error only re-enables the buttons.
    /// </summary>
    private void OnHttpFailed(HttpResponseError httpError)
    {
        if (httpError.type == "NG_WORD" || 
            httpError.type == "UNSUPPORTED_DEVICE" ||
            httpError.type == "INPUT_TOO_LONG")
        {
            RestoreCurrentDeckOriginalName();
            int currentDeckId = widgetTeamDeck.GetCurrentDeckId();
            // Read after the name revert, so the header shows the restored name.
            Deck origDeck = DeckProxy.instance.GetLocalDeck(currentDeckId);
            RefreshDeckData();
            widgetTeamDeck.SetSubButtonActive(currentDeckId);
            widgetTeamDeck.SetCurrentDeckId(currentDeckId);
            widgetTeamDeck.widgetDeckHeader.SetDeckText(origDeck);
            CommMarkPanel.instance.SetDisp(false);
        }

        widgetTeamDeck.EnableAllButtons();
    }

    /// <summary>
    /// Writes the pre-edit name back into the local deck object; nothing is sent.
    /// </summary>
    private void RestoreCurrentDeckOriginalName()
    {
        int currentDeckId = widgetTeamDeck.GetCurrentDeckId();
        string orgName = DeckProxy.instance.GetLocalDeckBeforeEdit(currentDeckId).deckName;
        Deck dirty = DeckProxy.instance.GetLocalDeck(currentDeckId);
        dirty.deckName = orgName;
    }

    /// <summary>
    /// Clears the pending queue, recopies DeckProxy's local decks and redraws the widget from them.
    /// </summary>
    private void RefreshDeckData()
    {
        deckChangeInDtos.Clear();
        DeckProxy.instance.CopyLocalDecks();
        widgetTeamDeck.RefreshCurrentDecks(DeckProxy.instance.GetLocalDecks());
    }

    private void RefreshDeckDataAndFadeMainDeck()
    {
        RefreshDeckData();
        FadeOutInMainDeck();
    }

    protected override bool UpdateScene ()
    {
        return isFinish;
    }

    /// <summary>
    /// Despawns both widgets, resets DeckProxy's editing decks and clears the references before
    /// changing scene; the input mask is released last.
    /// </summary>
    protected override void FinishScene()
    {
        widgetTeamDeck.StopCaptainChant(nextSceneName);
        SpawnPoolUtility.SafeDespawn(widgetTeamDeck);
        SpawnPoolUtility.SafeDespawn(widgetAutoDeck);
        DeckProxy.instance.ResetEditingDecks();
        widgetTeamDeck = null;
        widgetAutoDeck = null;

        SceneManager.instance.ChangeScene(nextSceneName);
        MenuCollisionMask.instance.Off();
    }
}
