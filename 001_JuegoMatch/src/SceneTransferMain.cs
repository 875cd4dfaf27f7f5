/*
 * Runs the transfer screen: a checkable player list whose selection and total TP are held by
 * TransferProxy, with a footer to clear the selection, go back or transfer. Confirming runs
 * CheckDeckPlayers, an optional deck-player warning and ShowTransferConfirmationDialog before
 * OnOkButtonClicked calls ExecuteTransfer; TransferProxy then calls TransferSuccess, which may
 * open the bonus item dialog and rebuilds the list. The static dialog and uiTable fields carry the
 * open dialog and the bonus table between these callbacks. Leaving sets isFinish, after which
 * UpdateScene destroys the list and FinishScene changes to nextSceneName.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using Torravan;

public class SceneTransferMain : SceneTop<SceneTransferMain> {
  /// <summary>
  /// Bonus items per row in the bonus dialog; OnBonusDialogInit uses it for both the row count and
  /// the slice offsets.
  /// </summary>
  private const int MAX_ITEMS_ROW = 5;  

  [NonSerialized]
  public static UITable uiTable;

  private PlayerListWindow  playerListScript;

  /// <summary>
  /// Shared by every dialog this scene opens: OnOkButtonClicked and OnCancelButtonClicked close
  /// whichever dialog was stored last.
  /// </summary>
  private static DialogYesNo dialog;

  private UIButton nextButton;

  private ListDialog listDialog;

  public override void Awake() {
    base.Awake();
    InitVisuals();
  }

  private void InitVisuals() {
    SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);
    UnityEngine.GameObject go = SingletonMono<SceneManager>.instance.GetNowSceneUI();
    playerListScript = SingletonMono<PlayerListWindow>.instance;
    playerListScript.tapMode = PlayerListWindow.TapMode.CHECKING;
    PlayerListWindow.SetPlayersOnList(SingletonMono<PlayerProxy>.instance.GetLocalPlayers(true), false);
    playerListScript.InitVisuals(SceneManager.SceneName.TransferMain);
    // Players already in the current deck and the current challenge player cannot be checked; the
    // set keeps the challenge player from being added twice.
    HashSet<Player> playersToDisable = new HashSet<Player>(SingletonMono<PlayerProxy>.instance.GetLocalPlayersInCurrentDeck());
    Player challengePlayer = SingletonMono<ChallengeProxy>.instance.GetCurrentChallengePlayer();
    if (challengePlayer != null) {
      playersToDisable.Add(challengePlayer);
    }
    playerListScript.DisablePlayers(playersToDisable);
    playerListScript.tapActionCallback = PlayerTapAction;
    playerListScript.SetTPValue(0, true);
    playerListScript.GetInfoHeader().gameObject.SetActive(true);
    PlayerItemSpecialIconSetup  iconSetup = new PlayerItemSpecialIconSetup();
    iconSetup.isNew = true;
    iconSetup.isStatusInTeam = true;
    iconSetup.isStatusChallenge = true;
    iconSetup.hasKadai = true;
    iconSetup.boostStatus = PlayerItemEnums.BoostStatus.ENABLED;
    playerListScript.IconSetup = iconSetup;
    // Re-checks the players TransferProxy already holds, so a kept selection shows on the list;
    // the next button below still starts disabled and only a later tap in PlayerTapAction enables
    // it.
    PlayerListWindow.SetCheckedPlayers(SingletonMono<TransferProxy>.instance.GetPlayersToTransfer());

    WidgetCommonFooter.Options option = new WidgetCommonFooter.Options();
    // Back and next share one handler, which tells them apart by the pressed GameObject's name.
    option.backButtonPressed = WidgetButtonPressed;
    option.nextButtonPressed = WidgetButtonPressed;
    option.middleButtonPressed = UnckeckButtonPressed;
    option.middleButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Playerlist.Uncheck", new string[]{});
    option.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Transfer.DoTransfer", new string[]{});
    option.backType = WidgetCommonFooter.BackType.Middle;
    option.soundLabelMiddle = SoundLabel.SEEvent.SelectClear;

    WidgetCommonFooter footer = WidgetCommonFooter.Create(go, option);
    nextButton = footer.NextButton.transform.Find("Button").GetComponent<UIButton>();
    nextButton.isEnabled = false;
    Header.MenuHeader header = Header.MenuHeader.ShowInGameObject(go, false);
    header.SetPointMode(Header.MenuHeader.PointMode.Training);
    WidgetCommonTitleBar.Create(playerListScript.gameObject, "Icons_Transfer", SingletonMono<LocalizationProxy>.instance.GetKey("TransferScreen.Title", new string[]{}));

    // TransferSuccess runs when TransferProxy reports a completed transfer started by
    // ExecuteTransfer in OnOkButtonClicked.
    SingletonMono<TransferProxy>.instance.SetCompleteCallback(TransferSuccess);
  }

  /// <summary>
  /// Clears every check, resets the shown TP to 0 and disables the transfer button, the same state
  /// as right after setup.
  /// </summary>
  private void UnckeckButtonPressed(System.Object param) {
    playerListScript.UncheckAllPlayers();
    playerListScript.SetTPValue(0, true);
    nextButton.isEnabled = false;
  }

  private void WidgetButtonPressed(System.Object param) {
    // param must be the pressed button's GameObject; names other than ButtonBack and ButtonOk are
    // ignored.
    switch ((param as UnityEngine.GameObject).name) {
    case "ButtonBack":
      // Going back drops the proxy's selection, rolls back to the player list and sets isFinish so
      // UpdateScene destroys the list window.
      SingletonMono<TransferProxy>.instance.ResetPlayersList();
      nextSceneName = SceneManager.SceneName.PlayerList;
      isFinish = true;
      SingletonMono<SceneManager>.instance.RollbackScene(nextSceneName);
      break;
    case "ButtonOk":
      CheckDeckPlayers();
      break;
    }
  }

  private void TransferSuccess(HttpCommand command, System.Object baseDto) {
    // The bonus dialog opens only when the transfer returned at least one bonus item id;
    // RepositionTable is then invoked on this scene by name.
    if (SingletonMono<TransferProxy>.instance.GetBonusItemsIds() != null && SingletonMono<TransferProxy>.instance.GetBonusItemsIds().Count > 0) {
      listDialog = ShowBonusDialog(this, "RepositionTable");
    }
    // The list is rebuilt from the local players as they stand after the transfer, and the shown
    // TP goes back to 0.
    playerListScript.RecreatePlayerList(SingletonMono<PlayerProxy>.instance.GetLocalPlayers(true), false);
    playerListScript.SetTPValue(0, true);
    int deckId = SingletonMono<MatchProxy>.instance.ChosenDeckId;
    // After a transfer, the chosen deck's players and the current challenge player are disabled
    // again, as at setup.
    HashSet<Player> playersToDisable = new HashSet<Player>(SingletonMono<PlayerProxy>.instance.GetLocalPlayersInDeck(deckId));
    Player challengePlayer = SingletonMono<ChallengeProxy>.instance.GetCurrentChallengePlayer();
    if (challengePlayer != null) {
      playersToDisable.Add(challengePlayer);
    }
    playerListScript.DisablePlayers(playersToDisable);
    PlayerListWindow.SetCheckedPlayers(new Player[0]);
  }

  /// <summary>
  /// Called through Invoke from ShowBonusDialog after its delay; shows the table that
  /// OnBonusDialogInit hid, updates the scroll bar and lays the rows out again. Renaming this
  /// method breaks the string passed in TransferSuccess.
  /// </summary>
  private void RepositionTable() {
    uiTable.gameObject.SetActive(true);
    listDialog.UpdateScrollBar();
    uiTable.repositionNow = true;
    uiTable.Reposition();
  }

  /// <summary>
  /// Back clears the proxy's selection and targets Home, ok targets TransferConfirm; either button
  /// sets isFinish, so UpdateScene ends the scene on its next check.
  /// </summary>
  private void PlayerListButtonPressed(PlayerListWindow.ButtonName buttonName) {
    switch (buttonName) {
    case PlayerListWindow.ButtonName.backButton:
      SingletonMono<TransferProxy>.instance.ResetPlayersList();
      nextSceneName = SceneManager.SceneName.Home;
      break;
    case PlayerListWindow.ButtonName.okButton:
      nextSceneName = SceneManager.SceneName.TransferConfirm;
      break;
    }
    isFinish = true;
  }

  private void PlayerTapAction(PlayerListWindow.TapMode mode) {
    switch (mode) {
    case PlayerListWindow.TapMode.CHECKING:
      // The checked players are copied into an array that replaces the whole selection in
      // TransferProxy; the shown TP is the proxy's new total, and the transfer button is on only
      // while at least one player is checked.
      Player[] currentPlayers = new Player[PlayerListWindow.playersChecked.Count];
      PlayerListWindow.playersChecked.CopyTo(currentPlayers);
      SingletonMono<TransferProxy>.instance.SetPlayersToTransfer(currentPlayers);
      playerListScript.SetTPValue(SingletonMono<TransferProxy>.instance.GetTotalTP (), false);
      nextButton.isEnabled = (PlayerListWindow.playersChecked.Count > 0);
      break;
    }
  }

  private void CheckDeckPlayers() {
    // If any chosen player is in a deck, a warning dialog comes first; its yes answer closes it
    // and opens the usual confirmation, and cancel just closes the warning.
    bool hasDeckPlayers = SingletonMono<TransferProxy>.instance.HasDeckPlayer();
    if (hasDeckPlayers) {
      string title = SingletonMono<LocalizationProxy>.instance.GetKey("Training.HaveDeckPlayers", new string[]{});
      string message = SingletonMono<LocalizationProxy>.instance.GetKey("Training.HasDeckPlayer", new string[]{});
      DialogYesNo.InitParam param = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize, title, message,
                                                                 (object p) => {DialogBase.CurrentClose(); ShowTransferConfirmationDialog(OnOkButtonClicked, OnCancelButtonClicked);},
                                                                 OnCancelButtonClicked);
      dialog = DialogYesNo.Create(SingletonMono<SceneManager>.instance.GetNowSceneUI(), param);
    } else {
      ShowTransferConfirmationDialog(OnOkButtonClicked, OnCancelButtonClicked);
    }
  }

  public static void ShowTransferConfirmationDialog(SimpleButtonBase.buttonCallBack yesButton, SimpleButtonBase.buttonCallBack noButton) {
    // Each warning is an empty string when its check fails; the kadai warning starts with a
    // newline so it sits on its own line after the rarity warning.
    string relevantPlayersMessage = (SingletonMono<TransferProxy>.instance.HasRelevantPlayers())
                                      ? SingletonMono<LocalizationProxy>.instance.GetKey("Transfer.YouHaveHighRarityPlayers", new[]{PlayerProxy.WARNING_RARITY_LEVEL.ToString()})
                                      : string.Empty;
    string kadaiWarningMessage = (SingletonMono<TransferProxy>.instance.HasHighRarityKadai()) ?
                                    "\n" + SingletonMono<LocalizationProxy>.instance.GetKey("Transfer.HasHighRarityKadai", new[]{EvolutionProxy.WARNING_KADAI_RARITY_LEVEL.ToString()})
                                    : string.Empty;
    string title = SingletonMono<LocalizationProxy>.instance.GetKey("Transfer.ImportantPlayers", new string[]{});
    // Message arguments in order: number of players to transfer, total TP, the combined warnings,
    // and the closing question.
    string localizedMessage = SingletonMono<LocalizationProxy>.instance.GetKey("Transfer.TransferingPlayersAndPoints",
                                                                               new[]{SingletonMono<TransferProxy>.instance.GetPlayersToTransfer().Length.ToString(),
                                                                                     SingletonMono<TransferProxy>.instance.GetTotalTP().ToString(),
                                                                                     relevantPlayersMessage + kadaiWarningMessage,
                                                                                     SingletonMono<LocalizationProxy>.instance.GetKey("Transfer.AreYouSureToTransfer", new string[]{})
                                                               });
    DialogYesNo.InitParam param = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize, title, localizedMessage, yesButton, noButton);
    // Stores the dialog in the static field, so this scene's OnOkButtonClicked and
    // OnCancelButtonClicked close it.
    dialog = DialogYesNo.Create(SingletonMono<SceneManager>.instance.GetNowSceneUI(), param);
  }

  private void OnOkButtonClicked(System.Object param) {
    // Starts the transfer and closes the confirmation; completion is reported through the callback
    // set in InitVisuals.
    SingletonMono<TransferProxy>.instance.ExecuteTransfer();
    dialog.Close();
  }

  private void OnCancelButtonClicked(System.Object param) {
    dialog.Close();
  }

  protected override bool IsFinishInitScene() {
    // Scene setup counts as done only once the list window exists and its player items have
    // loaded.
    return playerListScript != null && playerListScript.isPlayerItemsLoaded;
  }

  protected override bool UpdateScene() {
    CheckPlayerListUnload();
    return isFinish;
  }

  private void CheckPlayerListUnload() {
    if (isFinish) {
      GameObjectHelper.SafeDestroyComponentObject(playerListScript);
    }
  }

  protected override void FinishScene() {
    SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
  }

  /// <summary>
  /// Opens the bonus list dialog under invokingScript's GameObject and schedules methodName on
  /// invokingScript with Invoke, whose delay in seconds is the dialog animator's speed value, e.g.
  /// 1 second at speed 1; the table itself is filled in OnBonusDialogInit.
  /// </summary>
  public static ListDialog ShowBonusDialog (UnityEngine.MonoBehaviour invokingScript, string methodName) {
    ListDialog.InitParam param = ListDialog.InitParam.Create(DialogBase.ButtonType.One, ListDialog.InitParam.defaultSize,
                                                             SingletonMono<LocalizationProxy>.instance.GetKey("Bonus.BonusTitle", new string[]{}),
                                                             SingletonMono<LocalizationProxy>.instance.GetKey("Bonus.BonusMessage", new string[]{}),
                                                             SingletonMono<LocalizationProxy>.instance.GetKey("Common.No", new string[]{ }),
                                                             SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok", new string[]{ }),
                                                             SingletonMono<LocalizationProxy>.instance.GetKey("Common.Yes", new string[]{ }),
                                                             OnBonusDialogPressed, OnBonusDialogInit);
    ListDialog dialog = ListDialog.Create(invokingScript.gameObject, param);
    invokingScript.Invoke(methodName, dialog.DialogAnimator.speed);
    return dialog;
  }

  private static void OnBonusDialogPressed(System.Object param) {
    DialogBase.CurrentClose();
  }

  /// <summary>
  /// Fills the bonus dialog's table with rows of up to MAX_ITEMS_ROW item ids, then hides the table
  /// until RepositionTable shows it; param must be the dialog's GameObject containing a
  /// Dialog/Scroll/ScrollView/Table path.
  /// </summary>
  private static void OnBonusDialogInit(System.Object param) {
    UnityEngine.GameObject dialogGO = (UnityEngine.GameObject) param;
    UnityEngine.Transform scrollViewTransform = dialogGO.transform.FindChild("Dialog/Scroll");
    UnityEngine.Transform innerScrollViewTransform = scrollViewTransform.FindChild("ScrollView");
    UnityEngine.Transform tableTransform = innerScrollViewTransform.FindChild("Table");
    UnityEngine.GameObject tableGameObject = tableTransform.gameObject;
    uiTable = tableGameObject.GetComponent<UITable>();

    List<int> itemsIds = SingletonMono<TransferProxy>.instance.GetBonusItemsIds();
    // Create as much rows as are required.
    int itemModulus = itemsIds.Count % SceneTransferMain.MAX_ITEMS_ROW;
    // Rounds up: 10 ids give modulus 0 and 2 full rows, 12 ids give modulus 2 and 3 rows.
    int rows = (itemModulus > 0) ? itemsIds.Count / SceneTransferMain.MAX_ITEMS_ROW + 1 : itemsIds.Count / SceneTransferMain.MAX_ITEMS_ROW;
    for (int i = 0; i < rows; i++) {
      // If this is the last row, create it with the remain cards quantity.
      // Else, fix it to five
      int itemsCount = (i > rows - 2 && itemModulus > 0) ? itemModulus : SceneTransferMain.MAX_ITEMS_ROW;
      // With 12 ids the ranges are 0-4, 5-9 and 10-11.
      List<int> currentItems = itemsIds.GetRange(i * SceneTransferMain.MAX_ITEMS_ROW, itemsCount);
      WidgetItemRowForList.Options rowOptions = new WidgetItemRowForList.Options();
      rowOptions.itemsId = currentItems;
      rowOptions.type = WidgetItemRowForList.RowType.BIG;
      WidgetItemRowForList widgetItemRow = WidgetItemRowForList.Create(tableGameObject, rowOptions);
      widgetItemRow.AddDragScrollView();
      widgetItemRow.gameObject.name = "WidgetItemRowForList" + (i + 10);
      uiTable.Reposition();
    }
    uiTable.gameObject.SetActive(false);
  }
}
