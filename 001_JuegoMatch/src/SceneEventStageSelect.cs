/*
 * Lists the events of one special match group and sends the chosen event to match settings. The
 * group is picked by the stage id that the event list stored in MatchProxy. The same step machine
 * as the event list is used, without an error step. Init builds one row per event and clears their
 * new flags, DownloadInit fetches each banner image, and MainInit builds a scroll view that
 * creates item widgets through OnLoadItem.
 */
using System.Collections.Generic;
using Torravan;
using Menu;
using UnityEngine;
public class SceneEventStageSelect : SceneTop<SceneEventStageSelect>
{
	/// <summary>
	/// シーンステップ管理
	/// </summary>
	private enum Step {
		None								= 0,
		Init,
		Download,
		Main,
		End,
	}


	private UnityEngine.GameObject ui;
	
	private bool isNeedInitialize;
	
	private Step _step;
	/// <summary>
	/// A step change raises isNeedInitialize, so that step's init runs once on the next UpdateScene
	/// call.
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
	
	
	private List<WidgetEventStageSelect.Options> eventsList;

	
	// フッター
	private WidgetCommonFooter footer;
	
	// Web情報ダイアログ
	private InfoWebViewDialog infoWebViewDialog;
	
	
	protected override void InitScene() {
		// Local
		ui = SceneManager.instance.GetNowSceneUI();
		
		// スタンダード・ヘッダー
		Header.MenuHeader.ShowInGameObject(ui, false);
		
		// フッター初期化
		var footerOprions = new WidgetCommonFooter.Options();
		footerOprions.backButtonPressed = OnBackButtonPressed;
		footer = WidgetCommonFooter.Create(ui, footerOprions);
		footer.SetBackButtonActive(false);
		footer.SetNextButtonActive(false);
		

		// スタンダード・背景
		MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);
		
		// コミュニティーマーク初期化
		CommMarkPanel.instance.SetDisp(true);
		
		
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
			
			
		case Step.Main:
			if (isNeedInitialize) {
				isNeedInitialize = false;
				MainInit();
			}
			break;
			
		case Step.End:
			isFinish = true;
			// Back returns to the event list rather than home.
			nextSceneName = SceneManager.SceneName.EventList;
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

	#region 各ステップの処理
	private void OnBackButtonPressed(object param)
	{
		step = Step.End;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Init() {
		
		// Builds one row per event in the group. All their ids go into a single MarkNewEventFlags
		// call, so showing this screen clears their new marks.
		var banners = EventProxy.instance.FindSpecialMatchEventsGroupById(MatchProxy.instance.specialMatchStageId);
		eventsList = new List<WidgetEventStageSelect.Options>();
		
		WidgetEventStageSelect.Options _Options;
		
		_Options = new WidgetEventStageSelect.Options();
		_Options.onClick = OnClickItem;

		int _BannersCount = banners.Count;
		int[] _ShowEventIds = new int[_BannersCount];
		for(int i = 0; i < _BannersCount; i++) {
			_Options.configEvent = banners[i];
			eventsList.Add(_Options);
			
			// 新着マークを消す為のIDを追加
			_ShowEventIds[i] = banners[i].eventMeta.eventId;
		}
		
		// 新着マーキング
		EventProxy.instance.MarkNewEventFlags(_ShowEventIds);

		step = Step.Download;
	}
	
	
	private void DownloadInit() {

		// DLファイルリスト
		var downloadFiles = new List<string>();
		// ダウンロード対象ファイル
		for (int length = this.eventsList.Count, i = 0; i < length; ++i)
		{
			var opt = this.eventsList[i];
			// Every row contributes its banner image, so only an empty group skips the download.
			downloadFiles.Add(opt.configEvent.eventMeta.bannerImage);
		}


		if (downloadFiles.Count > 0) {
			// ダウンロードステップへ
			ImagePool.instance.PrepareDownload(downloadFiles.ToArray());
			ImagePool.instance.StartDownload(DownloadFinishCB, true);
		} else {
			// データ無しの場合、メインへ
			step = Step.Main;
		}
	}
	
	/// <summary>
	/// Images missing after the download are not checked here; the scene moves on to Main.
	/// </summary>
	private void DownloadFinishCB() {
		DebugUtils.Log("DownloadFinished");
		
		step = Step.Main;

	}
	
	
	private void MainInit() {
		
		// コミュニティーマーク非表示
		CommMarkPanel.instance.SetDisp(false);
		footer.SetBackButtonActive(true);
		
		var listObj = ui.transform.FindChild("List").gameObject;
		var panel = listObj.transform.FindChild("Panel").gameObject;

		// An empty group shows the None placeholder and returns before the info button is set up.
		// That return keeps the eventsList[0] access below in range.
		if (eventsList == null || eventsList.Count == 0)
		{
			var listNoneObj = listObj.transform.FindChild("None").gameObject;
			listNoneObj.SetActive(true);
			return;
		}

		{
			WidgetCommonScrollView.Options _Options;
			_Options = new WidgetCommonScrollView.Options();
			// The scroll view is given only the item count. It calls OnLoadItem with an index to
			// build each item.
			_Options.NumItems = eventsList.Count;
			_Options.OnLoadItem = OnLoadItem;
			_Options.viewArea = 100000;

			WidgetCommonScrollView.Create(panel.GetComponent<WidgetCommonScrollViewHelper>(), _Options);
		}

		#region Fix 仕様変更によりスクロール無しへ変更に付き ------
		GameObject scrollbar = listObj.transform.FindChild("Panel/WidgetCommonScrollView/ScrollBar").gameObject;
		// Hides the scroll bar; the list is shown without scrolling.
		scrollbar.SetActive(false);
		#endregion Fix 仕様変更によりスクロール無しへ変更に付き ------

		// 情報ボタン
		var activateInfoButton = ui.transform.FindChild("BtnInfo").gameObject;
		activateInfoButton.SetActive(true);
		// The info button shows the web view of the first event in the group. That content is
		// passed as the button's parameter to OnClickInfoButton.
		activateInfoButton.GetOrCreate<SimpleSpriteButton>(OnClickInfoButton, eventsList[0].configEvent.eventMeta.webview);
	}
	
	/// <summary>
	/// ロード・アイテム
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="itemNumber">Item number.</param>
	private void OnLoadItem(GameObject parent, int itemNumber) {
		
		var prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneEventList/WidgetEventListL.prefab");
		var instance = NGUITools.AddChild(parent, prefab);
		
		var infiniteData = instance.AddComponent<InfiniteItemData>();
		// The item number is stored on the instance through InfiniteItemData and also selects the
		// row from eventsList.
		infiniteData.index = itemNumber;
		
		var widget = instance.GetComponent<WidgetEventStageSelect>();
		widget.Init(eventsList[itemNumber]);
	}
	
	
	private void OnClickItem(int eventId) {
		var matchProxy = MatchProxy.instance;
		// Sets the stage id through MatchProxy, then the scene heads to match settings.
		matchProxy.SetSpecialMatchStageId(eventId);
		
		isFinish = true;
		nextSceneName = SceneManager.SceneName.MatchSetting;
	}
	
	
	private void OnClickInfoButton(object param)
	{
		// The as cast yields null when the parameter is not a string.
		var content = param as string;
		var initParam = InfoWebViewDialog.InitParam.Create(
			InfoWebViewDialog.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("GlobalMenu.1.3"),
			LocalizationProxy.instance.GetKey("Common.Close"),
			OnInfoWebViewButton,
			content
			);
		infoWebViewDialog = InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), initParam);
	}
	
	private void OnInfoWebViewButton(object param)
	{
		this.infoWebViewDialog.Close();
	}
	#endregion 各ステップの処理
}
