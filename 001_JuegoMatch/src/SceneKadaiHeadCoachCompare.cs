/*
 * Shows the selected head coach's status and the player kadais fetched for that manager, then lets
 * the user confirm a coach change from the footer's Next button. The confirmation dialog compares
 * the user's currency with the manager's cost. Confirming either opens the coin shop or sends a
 * change-manager request through KadaiProxy, whose complete and failed callbacks are registered in
 * InitScene. Handlers end the scene by setting isFinish and nextSceneName, which UpdateScene and
 * FinishScene consume. The match-league tutorial steps HEAD_COACH_COMPARE_1 to 3 take over the
 * fade-in, the Next button and the completion path.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

using FOX3api;

public class SceneKadaiHeadCoachCompare : SceneTop<SceneKadaiHeadCoachCompare> {

	#region private

	GameObject ui;

	GameObject listParent;

	/// <summary>
	/// Read by both BuildPlayerKadaiWidgets and OnLoadItem. When it is null or empty, the NoKadai
	/// panel is shown instead of a list.
	/// </summary>
	List<KadaiProxy.PlayerKadai> playerKadais;

	ConfigKadaiManager newKadaiManager;

	DialogBase dialog;

	/// <summary>
	/// Set when the change-manager request is sent and cleared when it completes or fails. While it
	/// is true, dialog button presses are ignored.
	/// </summary>
	bool requestInProgress;

	WidgetCommonFooter footer;

	#endregion

	protected override void InitScene() {

		ui = SceneManager.instance.GetNowSceneUI();

		Header.MenuHeader.ShowInGameObject( ui, false );

		WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
		footerOptions.backButtonPressed = OnBackButtonPressed;
		footerOptions.nextButtonPressed = OnNextButtonPressed;
		footerOptions.nextButtonLabel = LocalizationProxy.instance.GetKey("Kadai.ChangeConfirmButton");
		footerOptions.OffSendDisableOnClickAtNext = true;
		footer = WidgetCommonFooter.Create( ui, footerOptions );

		WidgetCommonTitleBar.Create( ui, "Icons_Coach", LocalizationProxy.instance.GetKey("KadaiCoachList.BannerTitle") );

		Menu.MenuBG.instance.ShowBackground( "Init/SingleFiles/BG/BG_Common03.png" );

		// Must be loaded before BuildPlayerKadaiWidgets runs, because the row count comes from
		// this list.
		playerKadais = KadaiProxy.instance.GetPlayerKadaisFromKadaiManager( KadaiProxy.instance.SelectedManagerId );

		newKadaiManager = KadaiProxy.instance.GetConfigKadaiManagerById(KadaiProxy.instance.SelectedManagerId);

		// Registered here so that the result of the RequestChangeManager call sent from
		// DialogCloseCallback is routed back to this scene.
		KadaiProxy.instance.SetCompleteCallback( OnRequestComplete );
		KadaiProxy.instance.SetFailedCallback( OnRequestFailed );

		InitCoachHeader();

		BuildPlayerKadaiWidgets();

		requestInProgress = false;
	}

	protected override void FinishedFadeInScene() {

		// At the first compare step, the tutorial targets the footer's Next button and is given
		// TutorialDelegate, which opens the confirmation dialog.
		if(TutorialProxy.instance.CurrentMatchLeagueStep == TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_1) {

			TutorialHelper.instance.ProgressMatchLeagueTutorial( footer.GetNextButtonWidget(), TutorialDelegate, null);

		}
	}

	void InitList() {
		// The panel is looked up once; later rebuilds reuse the cached reference.
		if ( listParent == null )	listParent = ui.transform.FindChild("HeadCoach/KadaiPanel").gameObject;
	}

	public void InitCoachHeader() {
		int slot = KadaiProxy.instance.SelectedManagerId;

		ConfigKadaiManager manager = KadaiProxy.instance.GetConfigKadaiManagerById(slot);

		GameObject obj = ui.transform.FindChild("HeadCoach").gameObject;

		WidgetKadaiHeadCoachStatusBig.Options options = new WidgetKadaiHeadCoachStatusBig.Options();
		options.expiration = KadaiProxy.instance.GetCoachContractLength(manager);
		options.remainingMatches = manager.duration;
		options.configKadaiManager = manager;

		WidgetKadaiHeadCoachStatusBig.Create( obj, options );
	}

	void BuildPlayerKadaiWidgets() {
		InitList();

		// Old rows are removed before the scroll view is rebuilt; Unity destroys them at the end
		// of the frame.
		foreach (Transform child in listParent.transform) {
			GameObject.Destroy(child.gameObject);
		}

		bool noKadais = playerKadais == null || playerKadais.Count == 0;
		ui.transform.FindChild("HeadCoach/NoKadai").gameObject.SetActive(noKadais);
		if ( noKadais )	return;

		WidgetCommonScrollView.Options scrollOptions = new WidgetCommonScrollView.Options();
		// Each row holds two kadais, so the row count rounds up. For example, 5 kadais give
		// Ceiling(2.5) = 3 rows.
		scrollOptions.NumItems = (int)Math.Ceiling( playerKadais.Count/2.0);
		scrollOptions.OnLoadItem = OnLoadItem;
		scrollOptions.viewArea = 100000.0f;
		WidgetCommonScrollView.Create(
			listParent.GetComponent<WidgetCommonScrollViewHelper>(),
			scrollOptions
		);

	}

	void OnLoadItem( GameObject parent, int itemNumber ) {
		GameObject child_prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneKadaiHeadCoach/WidgetKadaiStatus.prefab");

		GameObject item_obj = NGUITools.AddChild(parent, child_prefab);
		InfiniteItemData data = item_obj.AddComponent<InfiniteItemData>();
		data.index = itemNumber;

		WidgetKadaiStatus kadaiStatus = item_obj.GetComponent<WidgetKadaiStatus>();
		if ( kadaiStatus == null ) {
			kadaiStatus = item_obj.AddComponent<WidgetKadaiStatus>();
		}

		WidgetKadaiStatus.Options options = new WidgetKadaiStatus.Options();

		options.playerKadai1 = playerKadais[itemNumber];
		// The second column starts after the first half of the list. With 5 kadais there are 3
		// rows: row 0 pairs 0 and 3, row 1 pairs 1 and 4, and row 2 holds only 2 because index 5
		// is out of range.
		int index2 = itemNumber + (int)Math.Ceiling( playerKadais.Count/2.0);

		if(playerKadais.Count > index2)	options.playerKadai2 = playerKadais[index2];

		kadaiStatus.Init(options);
	}

	void OnNextButtonPressed(object param) {
		// At the second compare step, Next only advances the tutorial and opens no dialog.
		if(TutorialProxy.instance.CurrentMatchLeagueStep == TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_2) {
			TutorialHelper.instance.ProgressMatchLeagueTutorial( null, null, null );

		} else {

			ShowConfirm(false);
		}
	}



	/// <summary>
	/// Without enough currency the message switches; for soccer coins the dialog keeps two buttons
	/// so that Yes leads to the shop.
	/// </summary>
	void ShowConfirm(bool isTutorial) {
		long localCurrency = UserProxy.instance.GetLocalCurrency(newKadaiManager.costType);

		// Example: with a cost of 100 and 80 owned, the message becomes a not-enough text. Coins
		// keep two buttons, while any other cost type drops to a single button.
		bool isEnoughCurrency = localCurrency >= newKadaiManager.cost;
		bool isSoccerCoin = newKadaiManager.costType == ConfigCostType.COINS;
		DialogBase.ButtonType buttonType = DialogBase.ButtonType.Two;

		string currencyString = ShopProxy.instance.GetCostTypeString(newKadaiManager.costType);
		string confirmMessage = "Kadai.ConfirmCoachChange";
		if ( !isEnoughCurrency ) {
			confirmMessage = isSoccerCoin ? "Kadai.NotEnoughSoccerCoin" : "Kadai.NotEnoughCurrency";
			buttonType = isSoccerCoin ? DialogBase.ButtonType.Two : DialogBase.ButtonType.One;
		}

		// All four values are always supplied: the currency name, the owned amount, the currency
		// name again and the cost. Each message key uses whichever it needs.
		string localisedConfirmMessage = LocalizationProxy.instance.GetKey(confirmMessage, new string[] { currencyString,
			localCurrency.ToString(), currencyString,
			newKadaiManager.cost.ToString()} );



		NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(buttonType, DialogBase.InitParam.bigSize,
			LocalizationProxy.instance.GetKey("Kadai.ConfirmCoachChangeTitle"),
			localisedConfirmMessage,
			LocalizationProxy.instance.GetKey("Common.No"),
			LocalizationProxy.instance.GetKey("Common.Ok"),
			LocalizationProxy.instance.GetKey("Common.Yes"),
			OnDialogButtonPressed);
		initParam.messagePivot = UIWidget.Pivot.Left;
		// Kept so that OnDialogButtonPressed can close this dialog.
		dialog = NormalDialog.Create( base.gameObject, initParam, false);

	}

	void TutorialDelegate(TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE currentStep) {
		ShowConfirm(true);
	}

	void OnDialogButtonPressed(object param) {
		if ( requestInProgress )	return;

		// Only "Right" closes with DialogCloseCallback, which shops or sends the request; any
		// other value just closes the dialog.
		if ( param.ToString() == "Right" ) {
			dialog.Close(DialogCloseCallback);
		} else {
			dialog.Close();
		}
	}

	public void DialogCloseCallback(object param) {

		// Currency is read again when the dialog closes rather than reusing the value shown in the
		// dialog, so the choice between shop and request follows the balance at that moment.
		long localCurrency = UserProxy.instance.GetLocalCurrency(newKadaiManager.costType);
		bool isEnoughCurrency = localCurrency >= newKadaiManager.cost;
		if( !isEnoughCurrency ) {
			isFinish = true;
			ShopProxy.instance.mode = ShopProxy.Mode.Item;
			nextSceneName = SceneManager.SceneName.ShopCoin;
		} else {
			// The flag and the comm mark are set before the request goes out and are both cleared
			// in OnRequestComplete.
			requestInProgress = true;
			CommMarkPanel.instance.SetDisp(true);

			KadaiProxy.instance.RequestChangeManager();
		}
	}

	void OnRequestComplete( HttpCommand command, object result ) {
		switch(command) {
			case HttpCommand.change_manager:
				requestInProgress = false;
				CommMarkPanel.instance.SetDisp(false);

				// At the third compare step the scene stays open and the tutorial advances.
				// Otherwise the scene is popped and a return target is chosen.
				if(TutorialProxy.instance.CurrentMatchLeagueStep == TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_3) {

					TutorialHelper.instance.ProgressMatchLeagueTutorial(null,null,null);

				} else {
					// PopScene runs before PeekLastScene, so the peek reads the stack after this
					// removal.
					SceneManager.instance.PopScene();

					// if this scene is enterd from KadaiDivergenceResult, make sure we go back next to start.
					if(SceneManager.instance.PeekLastScene() == SceneManager.SceneName.DivergenceResult) {
						nextSceneName = SceneManager.SceneName.DivergenceList;
					} else {
						nextSceneName = SceneManager.instance.PeekLastScene();
					}
					isFinish = true;
				}
				break;
		}
	}

	void OnRequestFailed( HttpResponseError err ) {
		DebugUtils.LogError ( "Change manager failed: " + err.ToString(), DebugUtils.Hockey.SEND_ALWAYS );
		// After logging, a failure takes the same path as a completed change_manager, so the comm
		// mark and requestInProgress are cleared there as well.
		OnRequestComplete ( HttpCommand.change_manager, err);
	}

	void OnBackButtonPressed(object param) {

		isFinish = true;

		nextSceneName = SceneManager.instance.PeekLastScene();
	}

	// 毎フレーム後に呼ばれます;
	protected override bool UpdateScene()
	{
		// Handlers end the scene by setting isFinish; FinishScene then changes to nextSceneName.
		return isFinish;
	}
	// シーン終了時に呼ばれます;
	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene(nextSceneName, true);
	}
}
