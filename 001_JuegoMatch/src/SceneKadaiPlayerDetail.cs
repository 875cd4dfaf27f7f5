/*
 * Shows the player held in KadaiProxy.ActivePlayerKadaiSlots together with a swipe strip of that
 * player's kadai slots. Each swipe refreshes the kadai panel for the slot in view. The erase
 * button opens a confirmation dialog; confirming calls DeleteKadaiFromSlot, and the completion
 * callback leaves the scene. From the moment the dialog opens until it is dismissed or the request
 * ends, bPressedErase blocks back navigation and a second erase dialog, and MenuCollisionMask is
 * turned on once a dialog button is pressed.
 */
using System;
using UnityEngine;
using Torravan;

using FOX3api;

using Menu;

public class SceneKadaiPlayerDetail : SceneTop<SceneKadaiPlayerDetail> {

	#region private

	GameObject ui;

	/// <summary>
	/// The slot shown in the kadai panel, or -1 for the training slot. The erase dialog and the
	/// delete request look up their kadai from it.
	/// </summary>
	int curSlotNum;

	/// <summary>
	/// The icon currently displayed; it is destroyed before each new icon is created.
	/// </summary>
	KadaiItem currentKadaiItem;
	int trainingKadaiSlotId;

	NormalDialog dialog;

	/// <summary>
	/// True from the opening of the erase dialog until DialogCloseCallbackFinish runs.
	/// </summary>
	bool bPressedErase;

	#endregion
	// Use this for initialization

	protected override void InitScene() {

		ui = SceneManager.instance.GetNowSceneUI();

		Header.MenuHeader.ShowInGameObject( ui, false );

		Menu.MenuBG.instance.ShowBackground( "Init/SingleFiles/BG/BG_Common03.png" );

		WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
		footerOptions.backButtonPressed = OnBackButtonPressed;
		WidgetCommonFooter.Create( ui, footerOptions );

		WidgetCommonTitleBar.Create( ui, "Icons_Kadai", LocalizationProxy.instance.GetKey("KadaiPlayerDetail.ListHeader") );

		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
			ui.transform.FindChild( "Kadai/ButtonErase" ).gameObject,
			OnErasePressed, null
			);

		// Registered so that the delete request's result reaches OnRequestComplete or
		// OnRequestFailed in this scene.
		KadaiProxy.instance.SetCompleteCallback ( OnRequestComplete );
		KadaiProxy.instance.SetFailedCallback ( OnRequestFailed );

		ShowPlayerInfo();
		ShowSwipeArea();
		bPressedErase = false;
	}

	void ShowPlayerInfo() {
		Player player = KadaiProxy.instance.ActivePlayerKadaiSlots.player;
		ConfigPlayer configPlayer = PlayerProxy.instance.GetPlayerByConfigId( player.id );

		Transform plate = ui.transform.FindChild( "Player" );

		plate.FindChild( "Name" ).gameObject.GetComponent<UILabel>().text = configPlayer.name;

		// Stamina and mental come from the owned player's sub-parameters, while the name and flag
		// come from the config record.
		plate.FindChild( "Stamina" ).gameObject.GetComponent<UILabel>().text = player.parameters.subParams[ConfigPlayerSubParameter.STAMINA].ToString();
		plate.FindChild( "Mental" ).gameObject.GetComponent<UILabel>().text = player.parameters.subParams[ConfigPlayerSubParameter.MENTAL].ToString();

		WidgetCommonFlag.Options flagOptions = new WidgetCommonFlag.Options();
		flagOptions.nationalityId = configPlayer.nationalityId;
		flagOptions.width = 46;
		flagOptions.height = 46;
		WidgetCommonFlag.Create(
			plate.FindChild( "NationalFlag" ).gameObject,
			flagOptions
		);

		PlayerItem playerItem = PlayerItem.Create( plate.FindChild("PlayerIcon").gameObject, player );
		playerItem.SetTapMode( PlayerListWindow.TapMode.NONE );

		SkillsPentagon skillsPentagon = plate.FindChild("SkillsPentagon").gameObject.GetComponent<SkillsPentagon>();
		skillsPentagon.Init();

		// The pentagon shows the player's stats for the config's position1.
		skillsPentagon.SetParameters ( PlayerProxy.instance.GetPlayerStatsInPosition( player, configPlayer.position1 ) );
	}

	void ShowSwipeArea() {

		KadaiProxy.PlayerKadaiSlots playerKadaiSlots = KadaiProxy.instance.ActivePlayerKadaiSlots;
		int numKadaiSlots = playerKadaiSlots.numKadaiSlot;

		// Stored so that CallbackChange can recognise the training slot while the user swipes.
		trainingKadaiSlotId = KadaiProxy.instance.SearchSlotIdTrainingKadai(playerKadaiSlots, numKadaiSlots);

		WidgetKadaiSwipe.Options options = new WidgetKadaiSwipe.Options();
		options.callbackChange = CallbackChange;
		options.playerKadaiSlots = playerKadaiSlots;

		options.numWidgets = numKadaiSlots;
		options.startSlot = 0;
		// At most five plates are displayed at once. For example, 7 slots show 5 plates and 3
		// slots show 3.
		options.dispPlateNum = numKadaiSlots > 5 ? 5 : numKadaiSlots;

		options.trainingKadaiSlotId = this.trainingKadaiSlotId;

		WidgetKadaiSwipe.Create( ui.transform.FindChild("KadaiSwipeArea").gameObject, options );
	}

	void CallbackChange( int now, int pre, GameObject nowObj, GameObject prevObj ) {
		// The swipe index starts at 0 and slot numbers start at 1, so now = 0 means slot 1. If
		// that slot is the training slot, -1 is passed instead.
		int slot = now + 1;
		if(slot == trainingKadaiSlotId) {
			slot = -1;
		}

		UpdateKadaiSlot(slot);
	}

	void UpdateKadaiSlot(int slot) {
		KadaiProxy.PlayerKadai playerKadai = KadaiProxy.instance.GetPlayerKadaiFromSlot(
			slot, KadaiProxy.instance.ActivePlayerKadaiSlots );

		// An empty slot hides the panel, but curSlotNum is still updated, so ShowEraseConfirm
		// later finds no kadai and returns.
		bool hasKadai = playerKadai.kadai != null;


		Transform kadaiPlate = ui.transform.FindChild( "Kadai" );
		kadaiPlate.gameObject.SetActive( hasKadai );
		curSlotNum = slot;

		if ( !hasKadai )	return;

		kadaiPlate.FindChild("Type").gameObject.GetComponent<UILabel>().text = playerKadai.configKadaiItem.category;
		kadaiPlate.FindChild("Description").gameObject.GetComponent<UILabel>().text = playerKadai.configKadaiItem.description;
		kadaiPlate.FindChild("KadaiName").gameObject.GetComponent<UILabel>().text = playerKadai.configKadaiItem.name;

		bool achieved = playerKadai.kadai.achieved;
		int xp = playerKadai.kadai.xp;
		// A kadai counts as new when it has 0 xp and is not achieved. Its label reads in-progress
		// if it is in a challenge, or new otherwise.
		bool isNew = xp == 0 && !achieved;

		GameObject masterObj = kadaiPlate.FindChild("Master").gameObject;
		GameObject newObj = kadaiPlate.FindChild("New").gameObject;
		masterObj.SetActive(achieved);
		newObj.SetActive(isNew);

		if ( isNew ) {
			string stringId = playerKadai.kadai.inChallenge ? "Kadai.InProgress" : "KadaiDetail.New";

			newObj.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text =
				LocalizationProxy.instance.GetKey( stringId );
		}

		if ( currentKadaiItem != null ) {
			GameObject.Destroy( currentKadaiItem.gameObject );
		}

		currentKadaiItem = KadaiItem.Create( kadaiPlate.FindChild("KadaiIcon").gameObject, playerKadai, false, false );
	}

	void OnBackButtonPressed(object param) {

		// do not perform back action if we have pressed erase.
		// if we do go back a screen the app is in an undefined state.
		if(bPressedErase)	return;

		// Repeated presses after the scene is already finishing are ignored.
		if (isFinish) return;
		isFinish = true;
		nextSceneName = SceneManager.instance.PeekLastScene();
	}

	public void OnErasePressed(object param) {
			ShowEraseConfirm();
	}

	void ShowEraseConfirm() {
		KadaiProxy.PlayerKadai playerKadai = KadaiProxy.instance.GetPlayerKadaiFromSlot(curSlotNum, KadaiProxy.instance.ActivePlayerKadaiSlots);

		// The kadai is looked up first, but no dialog opens while one is already open or when the
		// slot is empty.
		if(bPressedErase)	return;
		if(playerKadai.kadai == null)	return;

		// Set before the dialog is created, so a second tap cannot open another dialog.
		bPressedErase = true;

		ConfigKadaiItemRarity rarity =  KadaiProxy.instance.GetConfigKadaiItemRarityById ( playerKadai.rarity );
		const int MIN_STARS_TO_BE_RARE = 3;
		// Only rarities above 3 stars count as rare: 4 or more stars add the warning, while 3
		// stars do not.
		string rareText = rarity.stars > MIN_STARS_TO_BE_RARE ? LocalizationProxy.instance.GetKey("Kadai.RareWarning") : string.Empty;
		string completeText = playerKadai.kadai.achieved ? LocalizationProxy.instance.GetKey("Kadai.CompleteWarning") : string.Empty;
		// Empty strings leave the rare and complete warnings out of the message.
		string eraseText = LocalizationProxy.instance.GetKey("Kadai.ConfirmErase", rareText, completeText );

		const DialogBase.ButtonType type = DialogBase.ButtonType.Two;
		NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(
			type,
			DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Kadai.GenericTitle"),
			eraseText,
			LocalizationProxy.instance.GetKey("Common.No"),
			LocalizationProxy.instance.GetKey("Common.Ok"),
			LocalizationProxy.instance.GetKey("Common.Yes"),
			OnDialogButtonPressed, OnDialogButtonPressed);

		dialog = NormalDialog.Create(base.gameObject, initParam,false);
	}


	void OnDialogButtonPressed(object param) {

		// pressed on map while dialog open causes MapScene to be disposed
		// before dialog is closed.
		MenuCollisionMask.instance.On();
		// "Right" confirms the delete. Any other button goes to DialogCloseCallbackFinish, which
		// clears the flag and the mask.
		if ( param.ToString() == "Right" ) {
			dialog.Close(DialogCloseCallbackConfirm);
		} else {
			dialog.Close(DialogCloseCallbackFinish );
		}
	}

	void DialogCloseCallbackConfirm(object param) {
		// The mask stays on while the delete request is in flight; it is turned off only through
		// DialogCloseCallbackFinish.
		MenuCollisionMask.instance.On();
		KadaiProxy.PlayerKadai playerKadai = KadaiProxy.instance.GetPlayerKadaiFromSlot(curSlotNum, KadaiProxy.instance.ActivePlayerKadaiSlots);
		KadaiProxy.instance.DeleteKadaiFromSlot(playerKadai);
	}

	void DialogCloseCallbackFinish(object param) {
		bPressedErase = false;
		MenuCollisionMask.instance.Off();
	}

	void OnRequestFailed( object param ) {
		// A failure only clears the flag and the mask, so the user stays on this screen.
		DialogCloseCallbackFinish(null);
	}

	void OnRequestComplete( HttpCommand command, object result ) {
		switch(command) {
			case HttpCommand.delete_kadai_from_slot:
				// The flag must be cleared first; otherwise OnBackButtonPressed would return at
				// its bPressedErase check and the scene would not leave.
				DialogCloseCallbackFinish(null);
				OnBackButtonPressed(null);
				break;
		}
	}

	// 毎フレーム後に呼ばれます;
	protected override bool UpdateScene()
	{
		// Returning isFinish is how the handlers above end the scene; FinishScene then changes to
		// nextSceneName.
		return isFinish;
	}

	// シーン終了時に呼ばれます;
	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene( nextSceneName, true );
	}
}
