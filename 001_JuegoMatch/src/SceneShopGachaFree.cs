/*
 * Scene that lists free gacha draws as one page per category and sends a draw request when a plate
 * is confirmed. `InitScene` starts a request chain through `GachaProxy`: the status response
 * triggers the event load, and the event response groups the draw data (`MakeEventData`), builds
 * the pages (`MakePages`) and sets `bPrepEnd`, which `IsFinishInitScene` polls. A plate tap goes
 * through `OnClickGachaFree`, then a confirm dialog, then `OnDraw` and `RequestGachaDraw`. The
 * `gacha_draw` response then sets `isFinish` with `ShopGachaDetail` as the next scene. The static
 * fields keep the selected category and event id across scene entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class SceneShopGachaFree : SceneTop<SceneShopGachaFree>
{
	///////////////////////////////////////////////////////////////////////////
	#region スワイプするページ用の
	Dictionary<FOX3api.ConfigGachaCategoryType, List<List<GachaProxy.DrawInfo>>> gachaInfoList = null;

	// スワイプ同士で遷移していくためのインスタンスを持たせる
	FOX3api.ConfigGachaCategoryType[] categoryTable = null;
	/// <summary>
	/// Indexed like `categoryTable`: page i shows category `categoryTable[i]`.
	/// </summary>
	GameObject[] pageTable = null;
	GameObject campaignObj = null;
	UILabel uiLabelCampaign = null;
	WidgetCommonTitleBar widgetCommonTitleBar = null;
	/// <summary>
	/// Index into `categoryTable` of the page currently shown; `OnSwipeChanged` updates it.
	/// </summary>
	int nowFooterPage = 0;

	bool bPrepEnd = false;
	FOX3api.GachaDrawOutDto resGachaDraw = null;
	GameObject ui = null;
	/// <summary>
	/// True from a plate tap until the draw flow is cancelled, fails or reaches the result. While
	/// true, further taps and the back button are ignored.
	/// </summary>
	bool bPushButton = false;
	GachaFreePageCtrl[] pageCtrlTable = null;
	/// <summary>
	/// Copy of the tapped plate's `gachaInfo` list, read by the confirm dialog callbacks and
	/// `RequestGachaDraw`. It is reset to null after each confirm dialog is handled.
	/// </summary>
	WidgetGachaFreePlate calledWidget;
	List<GachaProxy.DrawInfo> drawInfo = null;

	/// <summary>
	/// Holds the value returned by `swipeFooter.SetEnabled(false)`; `SwipeFooterEnable(true)`
	/// passes it back to `SetEnabled`.
	/// </summary>
	bool swipeFooterKeepEnabled;
	SwipeFooter swipeFooter = null;
	
	#endregion

	#region Static利用のため、シーン遷移せずに遷移を切りたい場合に使用

	/// <summary>
	/// Static, so the last shown category survives leaving and re-entering the scene;
	/// `OnSwipeChanged` keeps it current.
	/// </summary>
	public static FOX3api.ConfigGachaCategoryType selectPageCategory = FOX3api.ConfigGachaCategoryType.POINTS;
	/// <summary>
	/// Event id to jump to inside its category page. -1 means none, and
	/// `SearchSelectPageNoInInfoList` resets it to -1 once it is matched.
	/// </summary>
	public static int selectGachaEventId = -1;
	
	#endregion

	///////////////////////////////////////////////////////////////////////////
	#region 標準
	protected override void InitScene()
	{
		bPrepEnd = false;

		ui = SceneManager.instance.GetNowSceneUI();

		Header.MenuHeader.ShowInGameObject(ui, false);
		Menu.MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		// Until the tutorial is finished, the scene always opens on the TICKET category.
		selectPageCategory = TutorialProxy.instance.IsTutorialFinished ? selectPageCategory : FOX3api.ConfigGachaCategoryType.TICKET;

		PrepRequest();

		//==================================================

		SceneShopGachaDetail.CreateResidentAsset();
	}
	
	protected override bool IsFinishInitScene()
	{
		if( bPrepEnd == false ) return false;
		return true;
	}

	protected override bool UpdateScene()
	{
		return isFinish;
	}

	protected override bool IsFinishCleanupScene()
	{
		return SceneShopGachaDetail.CanFreeResidentAsset();
	}

	protected override void FinishScene()
	{
		// Drops the `ProxyCallback` registered in `RequestGetGachaStatus` before leaving.
		GachaProxy.instance.SetCompleteCallback(null);

		// The resident assets are kept when moving on to the detail scene and freed for any other
		// next scene. `IsFinishCleanupScene` waits until they can be freed.
		if( nextSceneName != SceneManager.SceneName.ShopGachaDetail )
		{
			SceneShopGachaDetail.FreeResidentAsset();
		}	

		SpawnPoolUtility.SafeDespawn<SwipeFooter>(swipeFooter);
		
		SceneManager.instance.ChangeScene(nextSceneName, true);
	}
	#endregion

	///////////////////////////////////////////////////////////////////////////
	#region 初期設定系

	//通信による情報の取得
	private void PrepRequest()
	{
		bPrepEnd = false;

		CommMarkPanel.instance.SetDisp(true);
		RequestGetGachaStatus();
	}

	private void EndPrepEnd()
	{
		CommMarkPanel.instance.SetDisp(false);
		bPrepEnd = true;
	}

	//とりあえず暫定イベント情報
	private void RequestGetEvent()
	{
		GachaProxy.instance.LoadGachaEvents();
	}

	// 勝手にProxyから呼び出してくれるのでCallbackを登録しておく
	private void ProxyCallback(HttpCommand command, System.Object dto)
	{
		// Responses arrive in order: `get_gacha_status` starts the event load, and `get_events`
		// builds the data and pages and ends preparation. `gacha_draw` stores the result on the
		// proxy and moves to the result scene.
		switch (command)
		{
		case HttpCommand.get_gacha_status:
			RequestGetEvent();
			break;
		case HttpCommand.get_events:
			MakeEventData();
			MakePages();

			EndPrepEnd();
			break;
		case HttpCommand.gacha_draw:
			resGachaDraw = dto as FOX3api.GachaDrawOutDto;
			GachaProxy.instance.ResGachaDraw = resGachaDraw;
			GachaResultPage();
			break;
		}
	}

	private void RequestGetGachaStatus()
	{
		// The callback is registered before the request starts so that its response reaches
		// `ProxyCallback`.
		GachaProxy.instance.SetCompleteCallback(new BaseProxy<GachaProxy>.RequestCompleted(ProxyCallback));

		// 通信開始
		GachaProxy.instance.LoadGachaStatus();
	}

	#endregion

	///////////////////////////////////////////////////////////////////////////
	#region view 作成
	private int GachaInfoCompareByPriority( List<GachaProxy.DrawInfo> a, List<GachaProxy.DrawInfo> b)
	{
		// Orders groups by ascending priority of their first entry. Groups are never empty,
		// because each starts with one entry and at most one entry is removed after a second is
		// added.
		return a[0].gachaEvent.eventMeta.priority - b[0].gachaEvent.eventMeta.priority;
	}

	/// <summary>
	/// Creates the dictionary and an empty list for the category on first use. Calling this
	/// therefore also makes the category a page, even if nothing is added to its list afterwards.
	/// </summary>
	private List<List<GachaProxy.DrawInfo>> GetGachaInfoList(FOX3api.ConfigGachaCategoryType catetoryType)
	{
		if (gachaInfoList == null)
		{
			gachaInfoList = new Dictionary<FOX3api.ConfigGachaCategoryType, List<List<GachaProxy.DrawInfo>>>();
		}
		if (!gachaInfoList.ContainsKey(catetoryType))
		{
			var list = new List<List<GachaProxy.DrawInfo>>();
			gachaInfoList.Add(catetoryType, list);
		}
		return gachaInfoList[catetoryType];
	}



	//お片付け
	private void MakePages()
	{
		// One page per category key in `gachaInfoList`.
		int size = gachaInfoList.Count;
		var campaignTransform = ui.transform.FindChild("Campaign");
		campaignObj = campaignTransform.gameObject;
		uiLabelCampaign = campaignTransform.FindChild("Label").GetComponent<UILabel>();
		uiLabelCampaign.text = string.Empty;
		campaignObj.SetActive(false);

		widgetCommonTitleBar = WidgetCommonTitleBar.Create(ui, "Icons_Scout", string.Empty);

		// Falls back to the first page when the saved category is not among this session's
		// categories.
		nowFooterPage = GetPageNoFromCategory(selectPageCategory);
		if( nowFooterPage < 0 )
		{
			nowFooterPage = 0;
		}

		pageCtrlTable = new GachaFreePageCtrl[size];

		pageTable = new GameObject[size];

		var wdPrefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/SceneShopGachaFree/GachaFreePage.prefab");
		GameObject swipePageObj = ui.transform.FindChild("SwipePage").gameObject;
		for (int i = 0; i < size; ++i)
		{
			pageTable[i] = NGUITools.AddChild(swipePageObj, wdPrefab);
			
			// Gives names such as the prefab name followed by "_03" for i = 3.
			pageTable[i].name = string.Format("{0}_{1:D2}", wdPrefab.name, i);
			pageCtrlTable[i] = pageTable[i].GetComponent<GachaFreePageCtrl>();
			var options = new GachaFreePageCtrl.Options();
			options.pageNo = i;
			options.categoryType = categoryTable[i];
			options.infoList = GetGachaInfoList(options.categoryType);
			// The page opens on the group holding `selectGachaEventId`, or on group 0.
			options.startNo  = SearchSelectPageNoInInfoList(options.infoList);
			options.isEnabled  = TutorialProxy.instance.IsTutorialFinished;
			pageCtrlTable[i].Setup(options);

			// 无料スカウトチュートリアルのポインター設置
			if( i == 0 )
			{
				// Only the first page's highlight area is passed to the tutorial pointer.
				TutorialHelper.instance.ProgressTutorialIfTutorialMode(pageCtrlTable[i].tutorialHighlightArea);	
			}

			// 全Pageをアクティブにすると各Pageのupdateが同時に動いてしまう。
			// 一応当たってないはずだけど、致命的になる可能性がある部分のため非アクティブ化
			pageTable[i].SetActive(false);
		}

		// Exactly two categories use a left/right switch button. Any other count uses a looping
		// swipe footer with one plate per page.
		if (size != 2)
		{
			var swipeOptions = new SwipeFooter.Options();
			swipeOptions.useFade = false;
			swipeOptions.usePager = true;
			swipeOptions.dispPlateNum = size;
			swipeOptions.pageTable = new GameObject[size];
			swipeOptions.platePathTable = new string[size];
			swipeOptions.startNo = nowFooterPage;

			// Replaces the array allocated just above, so the footer works on the same page
			// objects as `pageTable`.
			swipeOptions.pageTable = pageTable;

			for (int i = 0; i < size; ++i)
			{
				swipeOptions.platePathTable[i] = "Init/Prefabs/SceneUI/SceneShopGachaFree/GachaFreeSwipeFooterPlate.prefab";
			}

			swipeOptions.callbackChange = OnSwipeChanged;
			swipeOptions.callbackSetupPlate = OnSwipeSetup;
			swipeOptions.loop = true;

			swipeFooter = SwipeFooter.Spawn(ui.transform, swipeOptions);


			// Footer作成
			WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
			footerOptions.backButtonPressed = OnBackButtonCallBack;
			WidgetCommonFooter.Create(ui, footerOptions);

			if (!TutorialProxy.instance.IsTutorialFinished)
			{
				// During the tutorial the footer is disabled, so the user stays on the opening
				// page.
				swipeFooter.SetEnabled(false);
			}
		}
		else
		{
			var parentObj = ui.transform.FindChild("SwitchButtonParent").gameObject;
			var swichOptions = new WidgetCommonSwitchButton.Options();
			swichOptions.LeftButtonSpriteName = GetCatetoryTypeIconName(categoryTable[0]);
			swichOptions.LeftButtonText = GetCategoryTypeName(categoryTable[0]);
			swichOptions.RightButtonSpriteName = GetCatetoryTypeIconName(categoryTable[1]);
			swichOptions.RightButtonText = GetCategoryTypeName(categoryTable[1]);
			swichOptions.ToggleCallback = isRight =>
			{
				// Right maps to page 1 and left to page 0. The title bar is updated first, then
				// only the chosen page is activated.
				int page = isRight ? 1 : 0;
				OnSwipeChanged(page, nowFooterPage, null, null);
				pageTable[0].SetActive(!isRight);
				pageTable[1].SetActive(isRight);
			};
			var isRightSelected = nowFooterPage != 0;
			swichOptions.IsRightButtonSelected = isRightSelected;
			WidgetCommonSwitchButton.Create(parentObj, swichOptions);

			pageTable[0].SetActive(!isRightSelected);
			pageTable[1].SetActive(isRightSelected);

			// 下地生成
			OnSwipeChanged(nowFooterPage, nowFooterPage, null, null);

			// Footer作成
			WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
			footerOptions.backButtonPressed = OnBackButtonCallBack;
			WidgetCommonFooter.Create(ui, footerOptions);
		}
	}
	/// <summary>
	/// Linear search; returns -1 when the table is missing or the category is absent.
	/// </summary>
	private int GetPageNoFromCategory(FOX3api.ConfigGachaCategoryType categoryType)
	{
		if( categoryTable == null )
		{
			return -1;
		}

		for( int i=0; i<categoryTable.Length; ++i )
		{
			if( categoryTable[i] == categoryType )
			{
				return i;
			}
		}

		return -1;
	}

	#endregion

	///////////////////////////////////////////////////////////////////////////
	#region データ作成
	//お片付け２
	private void MakeEventData()
	{
		// 指示に従ってカテゴリを再分類
		var groups = GachaProxy.instance.GetDictOfEventGroupDetails();
		// With no group details, no categories are added here.
		if (groups == null) return;

		foreach (var it in groups)
		{
			var group = it.Value;

			// drawInfoにするため、DrawInfoまで作る
			var drawInfo = GachaProxy.instance.GetDrawInfoFromGroupDetail(group); ;

			//==============================
			// 無料生合成以外生成してはいけないので破棄
			bool isFreeGachaFlg = GachaProxy.instance.IsFreeGachaByGroupDetail(group);
			// Only free draws are grouped. The draw info is built before this check, but for
			// non-free draws it is discarded.
			if (isFreeGachaFlg == false)
			{
				continue;
			}

			//==============================

			//==============================
			// ポイントを見てカテゴリを作る
			var dic = GetGachaInfoList(group.categoryType);

			// ID順に格納されているはずなので、中身が同じガチャを引いてくる
			// 基本的に同じカテゴリ内のガチャは costType が同一なので、 ConfigCostType.POINT で比較してしまう
			if (drawInfo == null) continue;

			//距離を考慮して集約できるか調べる
			for (int i = 0; i < dic.Count; ++i)
			{
				// 同じの
				var check = dic[i];
				var checkLast = check[0];
				var checkMeta = checkLast.gachaConfigMeta;
				// Draws merge into an existing group when cost type, ticket type and title match
				// but the cost amount differs. For example, costs 1 and 10 with the same title
				// share a group, while a second draw with cost 1 starts a new group.
				if (checkMeta.costType == drawInfo.gachaConfigMeta.costType
					&& checkMeta.costTicketType == drawInfo.gachaConfigMeta.costTicketType
					&& checkMeta.titleText == drawInfo.gachaConfigMeta.titleText
					&& checkMeta.costAmount != drawInfo.gachaConfigMeta.costAmount)
				{
					// 集約できそうなガチャなので追加
					check.Add(drawInfo);
					
					// Keeps each group in ascending cost, so [0] is the cheapest and the last
					// entry the most expensive.
					check.Sort((a,b) =>
					{
						return a.gachaConfigMeta.costAmount - b.gachaConfigMeta.costAmount;
					});

					// 所持枚数次第だけど表示する必要ない奴は削ろう
					var num = (int)UserProxy.instance.GetLocalCurrency(
						drawInfo.gachaConfigMeta.costType,
						drawInfo.gachaConfigMeta.costTicketType);

					// Only the most expensive entry is checked. For example, with costs [1, 10]
					// and a balance of 5, the 10 entry is removed, leaving [1].
					if( num < check[check.Count-1].gachaConfigMeta.costAmount )
					{
						check.RemoveAt(check.Count-1);
					}

					// Null marks the draw as merged, so it is not added again as a new group
					// below.
					drawInfo = null;
					break;
				}
			}

			// 集約結果無しなら新規追加してもらえばよい
			if (drawInfo != null)
			{
				var newList = new List<GachaProxy.DrawInfo>();
				newList.Add(drawInfo);
				dic.Add(newList);
			}
		}

		if (gachaInfoList == null)
		{
			gachaInfoList = new Dictionary<FOX3api.ConfigGachaCategoryType, List<List<GachaProxy.DrawInfo>>>();
		}

		categoryTable = new FOX3api.ConfigGachaCategoryType[gachaInfoList.Count+1];

		int pageIndex = 0;
		// Page order follows the dictionary's enumeration order, and each category's groups are
		// sorted by priority.
		foreach (KeyValuePair<FOX3api.ConfigGachaCategoryType, List<List<GachaProxy.DrawInfo>>> kvp in gachaInfoList)
		{
			categoryTable[pageIndex] = kvp.Key;
			kvp.Value.Sort(GachaInfoCompareByPriority);
			++pageIndex;
		}

		DebugUtils.Log("cnv", DebugUtils.Hockey.SEND_NEVER);
	}


	#endregion

	///////////////////////////////////////////////////////////////////////////
	#region Callback系

	//ガチャで狙ったものを選んであげる感じの結果画面を表示してもらう
	private void GachaResultPage()
	{
		//これ以降ボタンは押せない
		bPushButton		 = false;
		// Releases the pressed state of the plate that started the draw.
		calledWidget.CancelPressed();

		Debug.Log("** HttpGachaDrawResponse **");
		string str = "";
		int resCount = resGachaDraw.players.Count;
		DebugUtils.Log("NUM=" + resCount.ToString(), DebugUtils.Hockey.SEND_NEVER);
		str = "Num:" + resCount.ToString();
		for( int i = 0 ; i < resCount ; i++)
		{
			str += "\n" + i.ToString() + " playerId=" + GetPlayerIdFromGachaResponse(i);
		}
		DebugUtils.Log(str, DebugUtils.Hockey.SEND_NEVER);

		// `UpdateScene` returns `isFinish`, so the scene ends and `FinishScene` changes to the
		// detail scene with the assets kept.
		isFinish  = true;
		TransitionManager.instance.PlayLoadingAnimation();
		nextSceneName = SceneManager.SceneName.ShopGachaDetail;
	}
	
	/// <summary>
	/// Returns -1 when there is no response, no player list, or the index is past its end.
	/// </summary>
	private int GetPlayerIdFromGachaResponse(int index)
	{
		if (resGachaDraw == null)
		{
			return -1;
		}
		
		if (resGachaDraw.players == null)
		{
			return -1;
		}
		
		var players = resGachaDraw.players;
		if (players.Count <= index)
		{
			return -1;
		}
		
		return players[index].player.playerId;
	}

	/// <summary>
	/// スワイプ用
	/// </summary>
	/// <param name="now"></param>
	/// <param name="pre"></param>
	/// <param name="nowObj"></param>
	/// <param name="prevObj"></param>
	private void OnSwipeChanged(int now, int pre, GameObject nowObj, GameObject prevObj)
	{
		// Updates the current page, the static saved category and the title bar text and icon for
		// the page.
		nowFooterPage = now;

		if( categoryTable != null )
		{
			selectPageCategory = categoryTable[nowFooterPage];
		}

		widgetCommonTitleBar.SetText(GetCategoryTypeName(categoryTable[nowFooterPage]));
		widgetCommonTitleBar.SetSpriteName(GetCatetoryTypeIconName(categoryTable[nowFooterPage]));
	}


	/// <summary>
	/// All categories, and any unknown value, map to the same icon name.
	/// </summary>
	private string GetCatetoryTypeIconName(FOX3api.ConfigGachaCategoryType categoryType)
	{
		switch(categoryType)
		{
		case FOX3api.ConfigGachaCategoryType.COINS: return "Icons_Scout";
		case FOX3api.ConfigGachaCategoryType.PLAYER: return "Icons_Scout";
		case FOX3api.ConfigGachaCategoryType.POINTS: return "Icons_Scout";
		case FOX3api.ConfigGachaCategoryType.TICKET: return "Icons_Scout";
		}

		return "Icons_Scout";
	}
		
	private string GetCategoryTypeName(FOX3api.ConfigGachaCategoryType categoryType)
	{		
		switch(categoryType)
		{
		case FOX3api.ConfigGachaCategoryType.COINS: return LocalizationProxy.instance.GetKey("GachaTop.Header.Category.COINS");
		// プレイヤー生合成
		case FOX3api.ConfigGachaCategoryType.PLAYER: return LocalizationProxy.instance.GetKey("GachaTop.Header.Category.PLAYER");
		case FOX3api.ConfigGachaCategoryType.POINTS: return LocalizationProxy.instance.GetKey("GachaTop.Header.Category.POINTS");
		case FOX3api.ConfigGachaCategoryType.TICKET: return LocalizationProxy.instance.GetKey("GachaTop.Header.Category.TICKET");
		
		}
		
		// Categories outside the four handled cases get an empty name.
		return string.Empty;
	}

	private void OnSwipeSetup(int no, GameObject obj)
	{
		var title = obj.transform.FindChild("TitleLabel").gameObject.GetComponent<UILabel>();

		// Each footer plate is labelled with its page's category name.
		title.text = GetCategoryTypeName(categoryTable[no]);
	}

	//戻るボタンを押す
	private void OnBackButtonCallBack(System.Object param)
	{
		// Back is ignored during a draw flow or once the scene is already finishing; otherwise it
		// goes to Home.
		if (bPushButton)
		{
			return;
		}

		if( isFinish )
		{
			return;
		}
		
		isFinish = true;
		nextSceneName = SceneManager.SceneName.Home;
	}
		
	/// <summary>
	/// WidgetGachaFreePlateの方で呼ばれるはず
	/// </summary>
	/// <param name="widget">Widget.</param>
	public void OnClickGachaFree(WidgetGachaFreePlate widget)
	{
		// The lock is released by `OnCancel`, `ErrorCallbackGachaDraw`, `OnClickNoCostFreeDialog`
		// and `GachaResultPage`.
		if (bPushButton) return;
		bPushButton = true;

		calledWidget = widget;

		SwipeFooterEnable(false);

		// Because groups are sorted by ascending cost, [0] gives the cheapest cost in the tapped
		// group.
		var point = GachaProxy.instance.GetCost(calledWidget.options.gachaInfo[0].gachaConfigMeta);
		var ticket = calledWidget.options.gachaInfo[0].gachaConfigMeta.costType;
		var info = calledWidget.options.gachaInfo;

		var currentPoint = UserProxy.instance.GetLocalCurrency(ticket, info[0].gachaConfigMeta.costTicketType);
		// A negative balance is shown and compared as 0.
		if (currentPoint < 0) currentPoint = 0;

		// When the balance is below the cost, an OK dialog is shown instead of the confirm dialog,
		// and its callback releases the lock.
		bool check = CheckAndCallDialogGachaDraw(
			gameObject,
			LocalizationProxy.instance.GetKey("GachaTop.NoCostDialog.Title"),
			LocalizationProxy.instance.GetKey("GachaTop.NoCostDialog.ForFreeMessage", info[0].gachaConfigMeta.noCostText),
			currentPoint, point, OnClickNoCostFreeDialog);

		// During the tutorial the single-draw dialog gets one button; otherwise two.
		var eButtonType = TutorialProxy.instance.IsTutorialFinished ? DialogBase.ButtonType.Two : DialogBase.ButtonType.One;


		if (check == true)
		{
			// Copies the entries so the dialog callbacks work from this list rather than the
			// widget's.
			drawInfo = new List<GachaProxy.DrawInfo>();

			for (int i = 0; i < info.Count; i++)
			{
				drawInfo.Add(info[i]);
			}

			//ボタン１個の場合
			if (drawInfo.Count == 1)
			{
				// The message shows the cost, balance and balance after the draw. For example,
				// cost 1 with balance 3 shows 1, 3 and 2. Both buttons route to
				// `OnClickConfirmDialog`.
				NormalDialog.InitParam param = NormalDialog.InitParam.Create(eButtonType, DialogBase.InitParam.defaultSize,
					LocalizationProxy.instance.GetKey("GachaTop.Confirm.Title"),
					LocalizationProxy.instance.GetKey("GachaTop.Confirm.Message", point.ToString(), ShopProxy.instance.GetCostTypeString(ticket), currentPoint.ToString(), (currentPoint - point).ToString()),
					LocalizationProxy.instance.GetKey("Common.No"), LocalizationProxy.instance.GetKey("Common.Ok"),
					LocalizationProxy.instance.GetKey("Common.Yes"), OnClickConfirmDialog, OnClickConfirmDialog);
				NormalDialog.Create(gameObject, param);
			}
			//ボタン複数個の場合
			else
			{
				// `lastPoint` is the cost of the most expensive entry. The left button draws the
				// cheapest entry and the right button the last; the left label reads single scout
				// when the cost is 1.
				var lastPoint =GachaProxy.instance.GetCost(calledWidget.options.gachaInfo[calledWidget.options.gachaInfo.Count - 1].gachaConfigMeta);

				TwoRowsDialog.InitParam param = TwoRowsDialog.InitParam.Create(DialogBase.InitParam.defaultSize,
					LocalizationProxy.instance.GetKey("GachaTop.Confirm.Title"),
					LocalizationProxy.instance.GetKey("GachaTop.Confirm.SimpleMessage", ShopProxy.instance.GetCostTypeString(ticket), currentPoint.ToString()),
					point == 1 ? LocalizationProxy.instance.GetKey("GachaTop.GachaTicket.Scout") : LocalizationProxy.instance.GetKey("GachaTop.GachaTicket.MultiScout", point.ToString()),
					LocalizationProxy.instance.GetKey("Common.No"),
					LocalizationProxy.instance.GetKey("GachaTop.GachaTicket.MultiScout", lastPoint.ToString()), OnClickConfirmDialogMulti, OnClickConfirmDialogMulti);
				var dialog = TwoRowsDialog.Create(gameObject, param);

				// The right button is disabled when the balance cannot cover the most expensive
				// entry.
				if (currentPoint < lastPoint)
				{
					dialog.SetEnabled(DialogBase.ButtonPosition.Right, false);
				}
			}

			TutorialHelper.instance.ProgressTutorialIfTutorialMode();
		}
	}

	/// <summary>
	/// 抽選を行う
	/// </summary>
	private void OnDraw(int n = 0)
	{
		// `n` indexes `drawInfo`; the default 0 is the cheapest entry.
		TutorialHelper.instance.ProgressTutorialIfTutorialMode();
		DialogBase.CurrentClose();
		RequestGachaDraw(n);
	}

	/// <summary>
	/// ガチャのポイント消化通知をやめた際に呼ばれる
	/// </summary>
	private void OnCancel()
	{
		bPushButton = false;

		DialogBase.CurrentClose();

		calledWidget.CancelPressed();
		SwipeFooterEnable(true);
	}

	/// <summary>
	/// 通常時のダイアログに対するコールバック
	/// </summary>
	/// <param name="param"></param>
	private void OnClickConfirmDialog(System.Object param)
	{
		// `param` carries the pressed button position. A missing `drawInfo` forces the cancel
		// path.
		DialogBase.ButtonPosition eNo = (DialogBase.ButtonPosition)param;

		// タップ時にキャッシュから情報取得してて、そこが取れてないとview構成から全部作り直してる可能性がある
		if (drawInfo == null) eNo = DialogBase.ButtonPosition.Center;

		switch (eNo)
		{
		// In the single-draw dialog only the right button confirms; every other position cancels.
		case DialogBase.ButtonPosition.Right:
			// 無料のはずだから[0]で取る
			OnDraw();
			break;

		default:
			OnCancel();
			break;
		}
		// Clearing is safe for the draw, because `RequestGachaDraw` has already read `drawInfo[n]`
		// inside `OnDraw`.
		drawInfo = null;
	}

	/// <summary>
	/// 複数ボタンのダイアログに対するコールバック
	/// </summary>
	/// <param name="param"></param>
	private void OnClickConfirmDialogMulti(System.Object param)
	{
		DialogBase.ButtonPosition eNo = (DialogBase.ButtonPosition)param;
		
		// タップ時にキャッシュから情報取得してて、そこが取れてないとview構成から全部作り直してる可能性がある
		if (drawInfo == null) eNo = DialogBase.ButtonPosition.Center;
		
		switch (eNo)
		{
		// Left draws the cheapest entry and right the most expensive one.
		case DialogBase.ButtonPosition.Left:
			OnDraw();
			break;
		case DialogBase.ButtonPosition.Right:
			OnDraw(drawInfo.Count - 1);
			break;
		default:
			OnCancel();
			break;
		}
		drawInfo = null;
	}




	//生合成Request投げて
	private void RequestGachaDraw(int n)
	{
		// The failure callback is set before the request. Success comes back through
		// `ProxyCallback` as `gacha_draw`.
		GachaProxy.instance.SetFailedCallback(ErrorCallbackGachaDraw);
		GachaProxy.instance.WithdrawGacha(drawInfo[n],false);
	}

	/// <summary>
	/// On failure, the plate, the swipe footer and the tap lock are restored so another draw can be
	/// tried.
	/// </summary>
	private void ErrorCallbackGachaDraw(System.Object param)
	{
		if (calledWidget != null)
		{
			calledWidget.CancelPressed();
		}

		SwipeFooterEnable(true);

		bPushButton = false;
	}



	//無料券の方ボタン押された
	private void OnClickNoCostFreeDialog(System.Object param)
	{
		// Closes the insufficient-balance dialog and undoes everything `OnClickGachaFree` set up.
		DialogBase.CurrentClose();
		
		SwipeFooterEnable(true);
		calledWidget.CancelPressed();
		bPushButton = false;
	}

	/// <summary>
	/// 今の生成タイプからURLを取得
	/// </summary>
	private string GetUrlByCategoryType()
	{
		// Looks up the web view URL for the currently shown page's category.
		return GachaProxy.instance.GetWebViewURL(categoryTable[nowFooterPage]);
	}
	#endregion

	/////////////////////////////////////////////////////////////////////////// 
	#region その他
	/// <summary>
	/// 生成画面でのスワイプ用バーの操作切り替え
	/// </summary>
	public void SwipeFooterEnable(bool sw)
	{
		// The two-category layout has no swipe footer, so this does nothing there.
		if (swipeFooter == null)
		{
			return;
		}
			
		// Re-enabling happens only when the footer is currently disabled. For example, during the
		// tutorial the footer is already disabled, so a disable call stores nothing and a later
		// enable passes the default false, leaving it disabled.
		if (sw == true)
		{
			// いま false なら元の値に戻す
			if (swipeFooter.GetEnabled() == false)
			{
				swipeFooter.SetEnabled(swipeFooterKeepEnabled);
			}
		}
		else
		{
			// いま true なら現状保持しつつ false にする
			if (swipeFooter.GetEnabled() == true)
			{
				swipeFooterKeepEnabled = swipeFooter.SetEnabled(false);
			}
		}
	}

	private int SearchSelectPageNoInInfoList(List<List<GachaProxy.DrawInfo>> infoList)
	{
		// Returns the index of the first group containing an entry with the selected event id and
		// consumes that id, so only one page jumps to it; otherwise returns 0.
		if( selectGachaEventId < 0 )		return 0;
		if( infoList == null )				return 0;

		int iCount = infoList.Count;
		for( int iItr = 0 ; iItr < iCount ; ++iItr )
		{
			for( int i=0 ; i<infoList[iItr].Count ; ++i )
			{
				if( infoList[iItr][i].gachaEvent.id == selectGachaEventId )
				{
					selectGachaEventId = -1;
					return iItr;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// コイン生成などで、ポイントが足りてなかったら警告さすやーつ。
	/// NoCostDialogで出る文言は、他の生成で使っているので使ってはいけない
	/// 足りてたらtrueを返す
	/// </summary>
	public static bool CheckAndCallDialogGachaDraw(GameObject parent, string title, string text,long currentPoint, long cost, SimpleButtonBase.buttonCallBack callback)
	{
		// Static helper: when the balance is below the cost it shows an OK dialog wired to
		// `callback` and returns false; otherwise it returns true without any dialog.
		if (currentPoint < cost)
		{
			var param = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize, title, text, callback);
			DialogOk.Create(parent, param);
			return false;
		}

		return true;
	}
	#endregion
}
