/*
 * Dialog for one player that shows the icon, name, level, awakening count and stars, with footer
 * buttons for detail, training, and either captain or transfer. In substitution mode only detail
 * is shown. A static flag, cleared in ExtendClose, allows one open window at a time. Buttons
 * ignore input until the open transition ends, and bPushSubButton stops repeat presses. Most
 * buttons record pressedButtonType and close, and OnCloseFinished passes it to
 * options.buttonPressed. Transfer runs its own confirmation dialogs and TransferProxy request,
 * reporting TRANSFER after success.
 */
using UnityEngine;
using FOX3api;
using Torravan;

public class WidgetTeamPlayerWindow : DialogBase
{
	private UILabel awakeCount;
	private GameObject detailBtn;
	private GameObject trainingBtn;
	private GameObject transferBtn;
	private GameObject captainBtn;

	ListDialog listDialog;

	// Parameters to initialize this class
	public struct Options
	{
		public BasePlayerItem playerItem;
		public ButtonPressed buttonPressed;
		public bool isSubstitutionMode;
		public bool isCaptain;
		public bool isSubPlayer;
		public bool showTransferButton;
	}
	Options options;

	/// <summary>
	/// Set once by the back button and never cleared, so back can close a given window only once.
	/// </summary>
	bool isClickBacked;
	ButtonType pressedButtonType;
	/// <summary>
	/// Becomes true in EndDialogInCallback when the open transition ends; until then every click
	/// handler returns at once.
	/// </summary>
	bool isEndDialogIn = false;
	bool bPushSubButton;	// 下位ダイアログのボタンを連打しないように


	public delegate void ButtonPressed(ButtonType buttonType, BasePlayerItem playerItem);

	public enum ButtonType
	{
		CLOSE,
		DETAIL,
		TRAINING,
		CAPTAIN,
		TRANSFER
	}

	/// <summary>
	/// Static so it covers all instances; set in Create and cleared in ExtendClose.
	/// </summary>
	static bool dialogOpened = false;
	public static WidgetTeamPlayerWindow Create(GameObject go, Options options)
	{
		// Also refused while a WidgetPlayerListDetail is open; Create then returns null, so
		// callers must check.
		if (dialogOpened || WidgetPlayerListDetail.CurrentWidget != null) {
			DebugUtils.LogWarning("An instance for WidgetTeamPlayerWindow is already opened. It can't be opened twice.");
			return null;
		}
		GlobalMenuDialog.CloseCurrent ();
		WidgetTeamPlayerWindow dialog = GameObjectHelper.TryAddComponent<WidgetTeamPlayerWindow>(go);
		dialog.Init(options);
		dialogOpened = true;
		return dialog;
	}

	public class InitParam : DialogBase.InitParam
	{
		public static InitParam Create ()
		{
			InitParam param = new InitParam
			{
				customPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneTeamDeck/WidgetTeamPlayerWindow.prefab")
			};
			return param;
		}
	}

	protected override void ExtendClose()
	{
		// 基底クラスのメソッドを呼ぶ
		base.ExtendClose ();
		dialogOpened = false;
	}
	
	void EndDialogInCallback(object param)
	{
		isEndDialogIn = true;
	}

	void Init(Options options)
	{
		// Init the dialog
		InitParam param = InitParam.Create();
		// The back button and the dialog's own callback both go to OnClickBack.
		param.callback = OnClickBack;
		param.endDialogInCallback = EndDialogInCallback;
		Init(param);

		// Create left & right button
		Transform mainT = dialog.transform.FindChild ("Dialog");
		this.awakeCount = mainT.FindChild("awakeCount").GetComponent<UILabel>();
		detailBtn = mainT.FindChild("Footer/DetailBtn").gameObject;
		trainingBtn = mainT.FindChild("Footer/TrainingBtn").gameObject;
		transferBtn = mainT.FindChild("Footer/TransferBtn").gameObject;
		captainBtn = mainT.FindChild("Footer/CaptainBtn").gameObject;

		this.options = options;

		PlayerItem item = PlayerItem.Create(mainT.FindChild("PlayerIcon").gameObject, options.playerItem.player);
		item.SetTapMode(PlayerListWindow.TapMode.NONE); //アイコンタップで別ウインドウを開かない

		if (options.isCaptain){
			item.SetCaptainIconEnable(true);
		}

		// The config player gives the name, and the rarity config gives the max level and star
		// count; a rebirth count of zero or less shows "0", and any other count goes through
		// ToRomanString.
		ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId (options.playerItem.player.id);
		ConfigRarity rarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId (options.playerItem.player.rarity);

		//プレイヤー名
		mainT.FindChild ("playerName").gameObject.GetComponent<UILabel> ().text = configPlayer.name;

		//プレイヤーレベル
		mainT.FindChild ("level").gameObject.GetComponent<UILabel> ().text = options.playerItem.player.level + " / " + rarity.maxLevel;

		//睡蓮回数
		awakeCount.text = options.playerItem.player.rebirths <= 0 ? "0" : options.playerItem.player.rebirths.ToRomanString();

		//プレイヤー星数
		mainT.FindChild ("Rarity/RarityNum").gameObject.GetComponent<UILabel> ().text = rarity.stars.ToString();

		//-------------- buttons ----------------------
		CreateButton (detailBtn, OnClickDetail);

        // In substitution mode the detail button moves into the training button's slot and the
        // other three are hidden, leaving detail as the only action.
        if (options.isSubstitutionMode)
        {
            // --- 交代の場合 ---
            detailBtn.transform.localPosition = trainingBtn.transform.localPosition;

            trainingBtn.SetActive(false);
            transferBtn.SetActive(false);
            captainBtn.SetActive(false);
            
        }
        else
        {
            // --- 通常表示 ---
            var trainingButton = CreateButton(trainingBtn, OnClickTraining);

            // Training is disabled when IsMaxLevelPlayer is true, and set to the disabled state
            // again below when TrainingProxy reports the player as not trainable.
            bool isTrainableRarity = SingletonMono<PlayerProxy>.instance.IsMaxLevelPlayer(options.playerItem.player);
            trainingButton.SetEnable(!isTrainableRarity, false, false);

            bool isCurrentChallengedPlayer = SingletonMono<ChallengeProxy>.instance.GetCurrentChallengePlayer() != null && SingletonMono<ChallengeProxy>.instance.GetCurrentChallengePlayer().inventoryId == item.player.inventoryId;
            // True when TransferProxy reports the player as not transferrable or when the player
            // is the current challenge player; the transfer button is enabled, and the player
            // queued for transfer, only when it is false.
            bool isTransferable = !SingletonMono<TransferProxy>.instance.IsLocalPlayerTransferrable(item.player) || isCurrentChallengedPlayer;

            // Transfer and captain share the footer; showTransferButton decides which one appears.
            if(options.showTransferButton)
            {
                captainBtn.SetActive(false);
                transferBtn.SetActive(true);
                SimpleSpriteButton transferButton = CreateButton(transferBtn, OnClickTransfer);
                transferButton.SetEnable(!isTransferable, false, false);
            }
            else
            {
                SimpleSpriteButton captainButton = CreateButton(captainBtn, OnClickCaptain);
                // Captain can be assigned only to a player who is not already captain and is not a
                // sub.
                bool isEnableCaptainButton = !options.isCaptain && !options.isSubPlayer;
                captainButton.SetEnable(isEnableCaptainButton, false, false);
            }

            if(!SingletonMono<TrainingProxy>.instance.IsLocalPlayerTrainable(item.player))
            {
                SimpleButtonUtility.SetState(trainingBtn, UIButtonColor.State.Disabled);
            }

            if(!isTransferable)
            {
                // The player is put in TransferProxy's list in advance; Hide and OnCloseFinished
                // both reset that list.
                SingletonMono<TransferProxy>.instance.SetPlayersToTransfer(new Player[] { item.player });
            }

            ChangeParentResident();
        }
	}
	
	
	private SimpleSpriteButton CreateButton(GameObject go, SimpleButtonBase.buttonCallBack clickCallback)
	{
		var btn = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(go, clickCallback);
		UIButton uiButton = btn.button;
		uiButton.defaultColor = Color.white;
		return btn;
	}
	
	
	/// <summary>
	/// Clears the transfer list and closes without reporting a button; the transfer path then
	/// reports TRANSFER itself.
	/// </summary>
	public void Hide()
	{
		SingletonMono<TransferProxy>.instance.ResetPlayersList();
		Close ();
	}
	
	/// <summary>
	/// Close callback for the back, detail, training and captain buttons: it clears the repeat
	/// guard and transfer list, then reports pressedButtonType.
	/// </summary>
	private void OnCloseFinished (object param)
	{
		this.bPushSubButton = false;	//ボタンの連打防止
		SingletonMono<TransferProxy>.instance.ResetPlayersList();
		if (options.buttonPressed != null)
		{
			options.buttonPressed(pressedButtonType, options.playerItem);
		}
	}

	public void OnClickBack(object param)
	{
		// ダイアログを開ききるまではボタンを無反応にする
		if( this.isEndDialogIn == false ) {
			return;
		}
		
		//ボタンの連続入力防止
		if( this.bPushSubButton == true ) {
			return;
		}
		
		if (isClickBacked)
		{
			return;
		}

		isClickBacked = true;

		pressedButtonType = ButtonType.CLOSE;

		Close(OnCloseFinished);
	}
	
	public void OnClickDetail(object param)
	{
		// ダイアログを開ききるまではボタンを無反応にする
		if( this.isEndDialogIn == false ) {
			return;
		}
		
		//ボタンの連続入力防止
		if( this.bPushSubButton == true ) {
			return;
		}
		// Set before closing, so further presses are ignored until OnCloseFinished clears it.
		this.bPushSubButton = true;
				
		pressedButtonType = ButtonType.DETAIL;

		Close(OnCloseFinished);
	}

	public void OnClickTraining(object param)
	{
		// ダイアログを開ききるまではボタンを無反応にする
		if( this.isEndDialogIn == false ) {
			return;
		}
		
		//ボタンの連続入力防止
		if( this.bPushSubButton == true ) {
			return;
		}
		this.bPushSubButton = true;

		pressedButtonType = ButtonType.TRAINING;

		Close(OnCloseFinished);
	}

	public void OnClickCaptain(object param)
	{
		// ダイアログを開ききるまではボタンを無反応にする
		if( this.isEndDialogIn == false ) {
			return;
		}
		
		//ボタンの連続入力防止
		if( this.bPushSubButton == true ) {
			return;
		}
		this.bPushSubButton = true;

		pressedButtonType = ButtonType.CAPTAIN;

		Close(OnCloseFinished);
	}

	public void OnClickTransfer(object param)
	{
		// ダイアログを開ききるまではボタンを無反応にする
		if( this.isEndDialogIn == false ) {
			return;
		}
		
		//ボタンの連続入力防止
		if( this.bPushSubButton == true ) {
			return;
		}
		// On the transfer path the guard is cleared only when the user cancels the final
		// confirmation.
		this.bPushSubButton = true;

		// With deck players present the user is asked first: yes continues to CheckTransferDialog,
		// and no closes the question and this window without reporting a button.
		bool hasDeckPlayer = SingletonMono<TransferProxy>.instance.HasDeckPlayer();
		if (hasDeckPlayer)
		{
			string title = SingletonMono<LocalizationProxy>.instance.GetKey("Training.HaveDeckPlayers");
			string message = SingletonMono<LocalizationProxy>.instance.GetKey("Training.HasDeckPlayer");

			DialogYesNo.InitParam yesNoParam = DialogYesNo.InitParam.Create(InitParam.defaultSize, title, message, (_param) =>
			{
				CurrentClose();
				CheckTransferDialog();
			}, (_param) =>
			{
				CurrentClose();
				Close();
			});

			DialogYesNo.Create(SingletonMono<SceneManager>.instance.GetNowSceneUI(), yesNoParam);
		}
		else
		{
			CheckTransferDialog();
		}
	}

	void CheckTransferDialog()
	{
		// The transfer scene's confirmation is used when relevant players or high-rarity
		// candidates exist, otherwise a plain yes/no; both buttons of either dialog go to
		// OnTransferDialogButtonPressed.
		if (SingletonMono<TransferProxy>.instance.HasRelevantPlayers() || SingletonMono<TransferProxy>.instance.HasHighRarityKadai())
		{
			SceneTransferMain.ShowTransferConfirmationDialog(OnTransferDialogButtonPressed, OnTransferDialogButtonPressed);
		}
		else
		{
			string message = SingletonMono<TransferProxy>.instance.HasRelevantPlayers() ? 
				SingletonMono<LocalizationProxy>.instance.GetKey("Transfer.YouHaveHighRarityPlayers") : SingletonMono<LocalizationProxy>.instance.GetKey("PlayerWindow.TransferConfirmMessage");

			string title = SingletonMono<LocalizationProxy>.instance.GetKey("PlayerWindow.TransferConfirmTitle");
			DialogYesNo.InitParam dialogParam = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize, title, message, OnTransferDialogButtonPressed, OnTransferDialogButtonPressed);
			DialogYesNo.Create(SingletonMono<SceneManager>.instance.GetNowSceneUI(), dialogParam);
		}
	}

	/// <summary>
	/// This window and the confirmation dialog close first; only a "Right" press starts the
	/// transfer with the busy mark shown, and any other press clears the repeat guard.
	/// </summary>
	void OnTransferDialogButtonPressed(object param)
	{
		Close();
		CurrentClose();

		if (param.ToString() == "Right")
		{
			SingletonMono<CommMarkPanel>.instance.SetDisp(true);
			SingletonMono<TransferProxy>.instance.SetFailedCallback(TransferFailed);
			SingletonMono<TransferProxy>.instance.SetCompleteCallback(TransferSuccess);
			SingletonMono<TransferProxy>.instance.ExecuteSinglePlayerTransfer(options.playerItem.player);
		}
		else
		{
			this.bPushSubButton = false;	//ボタンの連打防止
		}
	}
	
	/// <summary>
	/// The window is already closed, so the error dialog only hides the busy mark, shows the
	/// server's message and closes itself.
	/// </summary>
	void TransferFailed(object param)
	{
		SingletonMono<CommMarkPanel>.instance.SetDisp(false);
		
		// エラーダイアログを表示
		HttpResponseError error = (HttpResponseError)param;
		
		DialogOk.InitParam initParam = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			SingletonMono<LocalizationProxy>.instance.GetKey("Common.ErrorTitle"),
			error.message,
			(_param) => { CurrentClose(); }, null);

		DialogOk.Create(gameObject, initParam);
	}

	void TransferSuccess(HttpCommand command, object baseDto)
	{
		SingletonMono<CommMarkPanel>.instance.SetDisp(false);
		// With bonus items, the bonus list opens with RepositionTable named as its follow-up and
		// its center button disabled; otherwise the window hides and reports TRANSFER at once.
		if(SingletonMono<TransferProxy>.instance.GetBonusItemsIds() != null && SingletonMono<TransferProxy>.instance.GetBonusItemsIds().Count > 0)
		{
			listDialog = SceneTransferMain.ShowBonusDialog(this, "RepositionTable");
			SimpleSpriteButton centerBtn = listDialog.GetSimpleSpriteButton(ButtonPosition.Center);
			centerBtn.SetEnable(false, false, false);
		}
		else
		{
			Hide();
			if(options.buttonPressed != null)
			{
				options.buttonPressed(ButtonType.TRANSFER, options.playerItem);
			}
		}
	}

	/// <summary>
	/// Follow-up named in the ShowBonusDialog call: it lays out the bonus table, refreshes the
	/// scroll bar and re-enables the center button, then hides and reports TRANSFER as the no-bonus
	/// path does.
	/// </summary>
	void RepositionTable()
	{
		SceneTransferMain.uiTable.gameObject.SetActive(true);
		SceneTransferMain.uiTable.repositionNow = true;
		SceneTransferMain.uiTable.Reposition();
		listDialog.UpdateScrollBar();
		SimpleSpriteButton centerBtn = listDialog.GetSimpleSpriteButton(ButtonPosition.Center);
		centerBtn.SetEnable(true, false, false);

		Hide();
		if(options.buttonPressed != null)
		{
			options.buttonPressed(ButtonType.TRANSFER, options.playerItem);
		}
	}
}
