/*
 * Runs the event list screen as a step machine. It builds list rows from the sorted event banners,
 * downloads their images, and lays out the list widgets once every image is present. Each step's
 * init runs once on the UpdateScene call after the step setter raises isNeedInitialize. Scene
 * exits set isFinish and nextSceneName for FinishScene to act on. Banner clicks branch by event
 * type into a special match (stage select), a divergence match (server status request, optionally
 * preceded by an introduction web view) or a friend match.
 */
using System.Collections;
using System.Collections.Generic;
using Torravan;
using Menu;
using UnityEngine;

public class SceneEventList : SceneTop<SceneEventList>
{
	/// <summary>
	/// Being static, it is shared by every instance. This class only reads it, in MainInit, to
	/// choose between the plain list layout and the layout with a pickup banner.
	/// </summary>
	public static bool isPickupExists = false;
	
	/// <summary>
	/// シーンステップ管理
	/// </summary>
	private enum Step {
		None								= 0,
		Init,
		Download,
		Error,
		Main,
		End,
	}


	private UnityEngine.GameObject ui;
	
	private bool isNeedInitialize;
	
	private Step _step;
	/// <summary>
	/// Changing to a different step raises isNeedInitialize, so UpdateScene runs that step's init
	/// on its next call. Assigning the current step again has no effect.
	/// </summary>
	private Step step {
		get { return _step; }
		set {
			if (_step != value) {
				DebugUtils.Log("Step:" + _step + "->" + value);
				isNeedInitialize = true;
			}
			_step = value;
		}
	}
	
	/// <summary>
	/// Holds the URLs handed to ImagePool. It is kept as a field so DownloadFinishCB can check each
	/// one, and it is set to null afterwards.
	/// </summary>
	private List<string> downloadFiles;

	
	/// <summary>
	/// Ordered rows of the list, built in Init and read by DownloadInit and MainInit. A row's index
	/// also becomes the suffix of its widget's name.
	/// </summary>
	private List<WidgetEventList.Options> eventsList;

	
	// フッター
	private WidgetCommonFooter footer;
	
	// Web情報ダイアログ
	private InfoWebViewDialog infoWebViewDialog;
	
	// 解説Webビューのプロパティバッファ
	private BannerProperty introductionWebViewProperty;
	

	
	protected override void InitScene() {
		// Local
		ui = SceneManager.instance.GetNowSceneUI();
		
		// スタンダード・ヘッダー
		Header.MenuHeader.ShowInGameObject(ui, false);
		
		// フッター初期化
		var footerOprions = new WidgetCommonFooter.Options();
		footerOprions.backButtonPressed = OnBackButtonPressed;
		footer = WidgetCommonFooter.Create(ui, footerOprions);
		// Both footer buttons stay off while loading. MainInit turns the back button on, so back
		// is available only once the list step is reached.
		footer.SetBackButtonActive(false);
		footer.SetNextButtonActive(false);
		
		WidgetCommonTitleBar.Create(ui, "Icons_EventMatch", LocalizationProxy.instance.GetKey("EventList.Title"));

		// スタンダード・背景
		MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);
		
		// コミュニティーマーク初期化
		CommMarkPanel.instance.SetDisp(true);
		
		HomeProxy.instance.MarkNewEventButton();
		
		// ステップ
		step = Step.Init;
	}

	/// <summary>
	/// SceneTopのシーン更新をオーバーライド
	/// </summary>
	/// <returns>シーン終了フラグ</returns>
	protected override bool UpdateScene() {
		switch (step) {
		case Step.Init:
			if (isNeedInitialize) {
				isNeedInitialize = false;
				Init();
			}
			break;
			
		case Step.Download:
			if (isNeedInitialize) {
				isNeedInitialize = false;
				DownloadInit();
			}
			break;
			
		// This step is entered only from DownloadFinishCB. It cancels pending downloads and picks
		// the dialog text based on whether the network is reachable. The scene stays here until
		// the dialog's OK leads to OnErrorDialogClosed.
		case Step.Error:
			if (isNeedInitialize) {
				isNeedInitialize = false;
				ImagePool.instance.CancelDownload();
				if (HttpSendRequest.IsNetworkNotReachable()) {
					ShowErrorDialog(LocalizationProxy.instance.GetKey("Http.Error.Title.NETWORK_DISABLED"), LocalizationProxy.instance.GetKey("Http.Error.Disabled.Message"));
				} else {
					ShowErrorDialog(LocalizationProxy.instance.GetKey("Common.ErrorTitle"), LocalizationProxy.instance.GetKey("Http.Error.NoData.Message"));
				}
			}
			break;
			
		case Step.Main:
			if (isNeedInitialize) {
				isNeedInitialize = false;
				MainInit();
			}
			break;
			
		// This case is not guarded by isNeedInitialize, so every call while in End reasserts the
		// finish flag and Home as the next scene.
		case Step.End:
			isFinish = true;
			nextSceneName = SceneManager.SceneName.Home;
			break;
		}

		return isFinish;
	}
	
	/// <summary>
	/// SceneTopのシーン終了処理をオーバーライド
	/// </summary>
	protected override void FinishScene() {
		SceneManager.instance.ChangeScene(nextSceneName);
	}

	#region Comm
	private bool IsEmpty(IList list) {
		return list == null || list.Count == 0;
	}
	#endregion Comm
	
	#region 各ステップの処理
	private void OnBackButtonPressed(object param)
	{
		step = Step.End;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Init() {

		// Builds the rows in display order. A section title is inserted before the first SPECIAL
		// banner and before the first PERMANENT banner, while CAMPAIGN, EVENT and other types get
		// only their banner row. For example, banner types [SPECIAL, SPECIAL, PERMANENT] give
		// SpecialTitle, banner, banner, PermanentTitle, banner, FriendMatch.
		var banners = EventProxy.instance.GetEventBannerSortedList();
		eventsList = new List<WidgetEventList.Options>();
		
		WidgetEventList.Options _Options;
		
		// ここでタイトルの種類で分岐
		_Options = new WidgetEventList.Options();
		_Options.onClick = OnClickItem;
		_Options.onClickFriendMatch = OnClickFriendMatch;
		
		bool _IsSpecialTitleAdded = false;
		bool _IsPermanentTitleAdded = false;
		for(int _CountBanner = banners.Count, _Index = 0; _Index < _CountBanner; _Index++) {
			var _Banner = banners[_Index];
			var _Type = _Banner.GetConfigEventListType();
			switch(_Type) {
				// 特設
				case FOX3api.ConfigEventListType.SPECIAL:
					if(_IsSpecialTitleAdded == false) {
						_IsSpecialTitleAdded = true;
						_Options.mode = WidgetEventList.Mode.SpecialTitle;
						_Options.property = null;
						eventsList.Add(_Options);
					}
					break;
				// キャンペーン
				case FOX3api.ConfigEventListType.CAMPAIGN:
					break;
				// イベント
				case FOX3api.ConfigEventListType.EVENT:
					break;
				// 常設
				case FOX3api.ConfigEventListType.PERMANENT:
					if(_IsPermanentTitleAdded == false) {
						_IsPermanentTitleAdded = true;
						_Options.mode = WidgetEventList.Mode.PermanentTitle;
						_Options.property = null;
						eventsList.Add(_Options);
					}
					break;
			}
			_Options.mode = WidgetEventList.Mode.EventBanner;
			_Options.property = _Banner;
			_Options.onClickInfo = OnClickItemInfo;
			eventsList.Add(_Options);
		}
		
		// If no PERMANENT banner added a permanent title, one is appended here, after all banners
		// and just before the friend match row.
		if(_IsPermanentTitleAdded == false) {
			_Options.mode = WidgetEventList.Mode.PermanentTitle;
			_Options.property = null;
			eventsList.Add(_Options);
		}

		_Options.mode = WidgetEventList.Mode.FriendMatch;
		_Options.property = null;
		eventsList.Add(_Options);

		// Download runs on the next UpdateScene call through the step setter.
		step = Step.Download;
	}
	
	
	/// <summary>
	/// Queues the image of every EventBanner row, plus the friend banner link when one is
	/// configured. Title and friend match rows have no property to fetch. With nothing to fetch,
	/// the step jumps to Main without calling ImagePool.
	/// </summary>
	private void DownloadInit() {

		// DLファイルリスト
		downloadFiles = new List<string>();
		// ダウンロード対象ファイル
		for (int length = this.eventsList.Count, i = 0; i < length; ++i)
		{
			var opt = this.eventsList[i];
			if (opt.mode == WidgetEventList.Mode.EventBanner)
			{
				downloadFiles.Add(opt.property.GetUrl());
			}
		}

		var url = TutorialProxy.instance.GetLinkUrl("friends_event_banner");
		if (!string.IsNullOrEmpty(url))
		{
			downloadFiles.Add(url);
		}

		if (downloadFiles.Count > 0) {
			// ダウンロードステップへ
			ImagePool.instance.PrepareDownload(downloadFiles.ToArray());
			// The step stays at Download until ImagePool calls DownloadFinishCB for this batch.
			ImagePool.instance.StartDownload(DownloadFinishCB, true);
		} else {
			// データ無しの場合、メインへ
			step = Step.Main;
		}
	}
	
	/// <summary>
	/// Checks each file rather than relying on the callback alone. A single URL with no texture in
	/// ImagePool sends the scene to Error. downloadFiles is cleared on both paths.
	/// </summary>
	private void DownloadFinishCB() {
		DebugUtils.Log("DownloadFinished");
		
		for (int i = 0; i < downloadFiles.Count; ++i) {
			if (!ImagePool.instance.TextureExists(downloadFiles[i])) {
				// ダウンロード出来なかったファイルが有った場合
				step = Step.Error;
				downloadFiles = null;
				return;
			}
		}
		
		downloadFiles = null;
		// メインへ
		step = Step.Main;

	}
	
	
	private void MainInit() {
		
		// コミュニティーマーク非表示
		CommMarkPanel.instance.SetDisp(false);
		footer.SetBackButtonActive(true);
		
		var listObj = ui.transform.FindChild("List").gameObject;
		var listWithPickupObj = ui.transform.FindChild("ListWithPickup").gameObject;
		
		if (isPickupExists)
		{
			listObj.SetActive(false);
			listWithPickupObj.SetActive(true);
			
			var listWithPickupPickupEventBanner = listWithPickupObj.transform.FindChild("EventPickUpBanner").gameObject;
			listWithPickupPickupEventBanner.SetActive(true);
		}
		else
		{
			listObj.SetActive(true);
			listWithPickupObj.SetActive(false);
		}

		// The later lookups of None and ScrollView are made under whichever of the two layouts was
		// activated.
		var activeListObj = isPickupExists ? listWithPickupObj : listObj;

		// An empty list shows the None placeholder and skips the table, scroll and navigation
		// setup.
		if (this.IsEmpty(eventsList))
		{
			var listNoneObj = activeListObj.transform.FindChild("None").gameObject;
			listNoneObj.SetActive(true);
			return;
		}

		// View
		var scrollView = activeListObj.transform.FindChild("ScrollView");
		var table = scrollView.FindChild("Table");
		var tableObj = table.gameObject;
		var tableComp = tableObj.GetComponent<UITable>();
		
		var itemPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneEventList/WidgetEventListS.prefab");
		var headerPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneEventList/WidgetHeader.prefab");
		
		for(int _CountItems = eventsList.Count, _Index = 0; _Index < _CountItems; _Index++) {
			GameObject _Obj = null;
			// Banner and friend match rows share the item prefab, while title rows use the header
			// prefab. Each widget then receives its row's options through Init.
			switch(eventsList[_Index].mode) {
				case WidgetEventList.Mode.EventBanner:
				case WidgetEventList.Mode.FriendMatch:
					_Obj = NGUITools.AddChild(tableObj, itemPrefab);
					break;

				case WidgetEventList.Mode.SpecialTitle:
				case WidgetEventList.Mode.PermanentTitle:
					_Obj = NGUITools.AddChild(tableObj, headerPrefab);
					break;
			}
			// The name carries the row index with at least two digits. For example, index 7 gives
			// 03_Recommend07 and index 123 gives 03_Recommend123.
			_Obj.name = string.Format("03_Recommend{0:00}", _Index);
			var _Item = _Obj.GetComponent<WidgetEventList>();
			_Item.Init(eventsList[_Index]);
			
			// ロック状態変更
			_Item.SetLockStatus(TutorialProxy.IsEventsLocked());
		
		}
		// Runs after all rows are added, so the table lays them out together. The scroll view is
		// then reset to its start.
		tableComp.Reposition();
		
		// スクロールバーリセット
		var scrollViewComp = scrollView.gameObject.GetComponent<UIScrollView>();
		scrollViewComp.ResetPosition();
		
		WidgetCommonScrollView.AdjustMovement(scrollViewComp);
		
		//--------------
		// NAVI
		//--------------
		var naviOptions = new MenuNavi.Options();
		naviOptions.useCollisionMask = true;
		naviOptions.useBG = true;
		naviOptions.tapProgress = true;
		// Creates navigation for the Event screen. OnNaviFinished destroys it when it completes.
		var navi = MenuNavi.Create(ui.gameObject, naviOptions, MenuNavi.Mode.Common);
		navi.SetFinishCallback(OnNaviFinished);
		navi.UpdateFromScreen(FOX3api.ConfigScreenType.Event);

	}
	
	private void OnClickItem(BannerProperty property) {
		// The new-event flag is read before it is cleared. Only the first click on a new
		// divergence event with showIntroduction set opens the introduction web view; later clicks
		// go straight to the divergence request. Event types other than special and divergence are
		// only logged.
		var eventId = property.GetEventId();
		
		var isNewEvent = EventProxy.instance.GetNewEventFlag(eventId);
		EventProxy.instance.MarkNewEventFlags(new int[] { eventId });

		var type = property.GetEventType();
		switch (type)
		{
			case BannerProperty.EventType.SpecialMatch:
				this.OnClickSpecialMatch(property);
				break;
			case BannerProperty.EventType.DivergenceMatch:
				var divergentMatchEvent = EventProxy.instance.GetDivergentMatchEventById(eventId);
				if (isNewEvent && divergentMatchEvent != null && divergentMatchEvent.showIntroduction)
				{
					this.ShowIntroductionWebView(property);
				}
				else
				{
					this.OnClickDivergenceMatch(property);
				}
				break;
			default:
				DebugUtils.Log("OnClickItem");
				break;
		}
	}
	
	/// <summary>
	/// Used for the download error. OnClickErrorDialog closes the dialog, and the close callback
	/// ends the scene toward Home.
	/// </summary>
	private void ShowErrorDialog(string title, string text) {
		CommMarkPanel.instance.SetDisp(false);
		
		var initParam = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize, title, text, OnClickErrorDialog);
		initParam.messagePivot = UIWidget.Pivot.Left;
		DialogOk.Create(this.gameObject, initParam);
	}
	
	public void OnClickErrorDialog(object param)
	{
		DialogBase.currentDialog.Close(OnErrorDialogClosed);
	}
	
	public void OnErrorDialogClosed(object param)
	{
		isFinish = true;
		nextSceneName = SceneManager.SceneName.Home;
	}
	
	private void OnNaviFinished() {
		MenuNavi.instance.Destroy();
	}
	

	/// <summary>
	/// Close callback of the info dialog opened by OnClickItemInfo. The scene stays where it is.
	/// </summary>
	private void OnInfoWebViewButton(object param)
	{
		this.infoWebViewDialog.Close();
	}

	
	#region Event-Banner Functions
	
	/// <summary>
	/// スペシャルマッチ バナークリック
	/// </summary>
	private void OnClickSpecialMatch(BannerProperty property) {
		DebugUtils.Log("OnClickItem-SpecialMatch:" + property.GetEventId());
		
		// SceneEventStageSelect.Init reads these MatchProxy values to find the event group to
		// list.
		var matchProxy = MatchProxy.instance;
		matchProxy.matchType = MatchProxy.MatchTypes.Special;
		matchProxy.specialMatchStageId = property.GetEventId();
		
		isFinish = true;
		nextSceneName = SceneManager.SceneName.EventStageSelect;
	}
	
	/// <summary>
	/// 深淵マッチ バナークリック
	/// </summary>
	private void OnClickDivergenceMatch(BannerProperty property) {
		DebugUtils.Log("OnClickItem-DivergenceMatch:" + property.GetEventId());
		
		// The mask blocks input while the status request is pending. Both callbacks turn it off.
		MenuCollisionMask.instance.On();
		
		var divergenceProxy = DivergenceProxy.instance;
		divergenceProxy.listMode = DivergenceProxy.ListMode.Difficulty;
		divergenceProxy.NowSelectedInfo.eventId = property.GetEventId();
		divergenceProxy.RequestGetDivergenceStatus(
			(commond, baseDto) => {
				MenuCollisionMask.instance.Off();
				this.isFinish = true;
				
				// The route is chosen from the server response: a locked stage route leads to the
				// road map, otherwise to the divergence list.
				if (divergenceProxy.NowGetDivergenceMatchOutDto.isStagesRouteLocked)
				{
					this.nextSceneName = SceneManager.SceneName.DivergenceRoadMap;
				}
				else
				{
					this.nextSceneName = SceneManager.SceneName.DivergenceList;
				}
			},
			(HttpResponseError _param1) => {
				MenuCollisionMask.instance.Off();
				var error = _param1;
				var initParam = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize, LocalizationProxy.instance.GetKey("Common.ErrorTitle"), error.message, _param2 => {
					DialogBase.currentDialog.Close();
				});
				DialogOk.Create(this.gameObject, initParam);
				
			}
		);
	}
	#endregion Event-Banner Functions
	
	
	#region Information Button
	private void OnClickItemInfo(BannerProperty property) {
		// Opens the banner's web view content. The dialog is stored in infoWebViewDialog so
		// OnInfoWebViewButton can close it.
		var initParam = InfoWebViewDialog.InitParam.Create(
			InfoWebViewDialog.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("GlobalMenu.1.3"),
			LocalizationProxy.instance.GetKey("Common.Close"),
			OnInfoWebViewButton,
			property.GetWebView()
			);
		infoWebViewDialog = InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), initParam);
	}
	#endregion Information Button
	
	
	#region Friend-Match
	/// <summary>
	/// フレンドのマッチ開始 バナークリック
	/// </summary>
	private void OnClickFriendMatch() {
		DebugUtils.Log("OnClickFriendMatch");

		var friendProxy = FriendProxy.instance;
		// Set before leaving so the friend scene opens in match mode.
		friendProxy.friendListMode = FriendProxy.FriendListMode.Match;

		isFinish = true;
		nextSceneName = SceneManager.SceneName.Friend;

		return;
	}
	#endregion Friend-Match
	
	#region Introduction Webview
	
	private void ShowIntroductionWebView(BannerProperty property)
	{
		// Kept so the close button can continue to the divergence request for the same banner.
		this.introductionWebViewProperty = property;
		var initParam = InfoWebViewDialog.InitParam.Create(
			InfoWebViewDialog.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("GlobalMenu.1.3"),
			LocalizationProxy.instance.GetKey("Common.Close"),
			OnIntroductionWebViewButton,
			property.GetIntroductionWebView()
			);
		infoWebViewDialog = InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), initParam);
	}
	
	private void OnIntroductionWebViewButton(object param)
	{
		// Closing the introduction proceeds to OnClickDivergenceMatch with the stored banner, then
		// clears the stored property.
		this.infoWebViewDialog.Close();
		this.OnClickDivergenceMatch(this.introductionWebViewProperty);
		this.introductionWebViewProperty = null;
	}
	
	#endregion Introduction Webview
	
	#endregion 各ステップの処理
}
