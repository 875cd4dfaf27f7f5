/*
 * Builds a tabbed information screen from a fixed table of pages, and opens each entry either in a
 * web view window or in a text dialog. PrepScreen must run first. It loads the row prefabs,
 * creates one tab page per table entry under the carousel, labels the tabs, and fills each page's
 * scroll table with rows. Each row's button carries its widget data back to OnButtonInfo. The web
 * view path shares webViewWindowObject with the close handlers. Messages from the web page can
 * switch scenes and then tear the window down.
 */
using System.Collections.Generic;
using Torravan;
using SceneManager = Torravan.SceneManager;


/// <summary>
/// Data for one row on an information page. PrepScreen picks the row prefab and setup method from
/// widgetType, not from the runtime class. The Type2 path casts to InfoWidgetType2, so an entry
/// marked Type2 must be an InfoWidgetType2 instance or the cast throws InvalidCastException.
/// </summary>
public class InfoWidgetBase
{
	public enum WidgetType
	{
		Type1 = 0,
		Type2,
	}

	/// <summary>
	/// Decides what OnButtonInfo does with content: HTML hands it to WebViewWindow.Create as the
	/// page to load, and TEXT shows it as the message of a one-button dialog.
	/// </summary>
	public enum ContentType
	{
		HTML = 0,
		TEXT,
	}

	public WidgetType widgetType;
	public string title;
	public ContentType contentType;
	public string content;

	public string cacheName;
}


public class InfoWidgetType1 : InfoWidgetBase
{
}


/// <summary>
/// Row data with a date range and a message, written into the Date and Message labels by
/// SetInfoWidgetParam2.
/// </summary>
public class InfoWidgetType2 : InfoWidgetBase
{
	public string startDate;
	public string endDate;
	public string message;
}


public class InformationCtrl : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Top, Event and Attention index tabPrefabCacheTbl by their integer values 0 to 2, so they
	/// must stay contiguous from zero. Num only counts them and has no prefab, so GetPrefabTab
	/// returns null for it.
	/// </summary>
	public enum PageType
	{
		Top,
		Event,
		Attention,
		Num,
	}

	/// <summary>
	/// One tab: pageType picks the tab prefab, tabName becomes the tab label, and widgetList gives
	/// the rows in display order.
	/// </summary>
	public class InfoPage
	{
		public PageType pageType;
		public string tabName;
		public List<InfoWidgetBase> widgetList;
	}

	/// <summary>
	/// Array order is tab order, because PrepScreen creates pages and labels in this sequence and
	/// matches them to the carousel's tabs by index. InfoPage is not marked serializable, so Unity
	/// does not serialize this table, and PrepScreen builds from this initializer unless other code
	/// replaces the array.
	/// </summary>
	public InfoPage[] pageDataTbl = new InfoPage[]
	{
		new InfoPage() {pageType = PageType.Top,
						tabName = "お知らせ",
						widgetList = new List<InfoWidgetBase>(){new InfoWidgetType1(){widgetType = InfoWidgetBase.WidgetType.Type1, title = "title1",
																						contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title3",
																				contentType = InfoWidgetBase.ContentType.TEXT, content = "色々テキスト\nテキスト",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type3のタイトル"}}},
		new InfoPage() {pageType = PageType.Event,
						tabName = "イベント",
						widgetList = new List<InfoWidgetBase>(){new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																						contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																						startDate = "2015/08/01", endDate = "2015/08/03",
																						message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"},
															new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																				contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																				startDate = "2015/08/01", endDate = "2015/08/03",
																				message = "Type2のタイトル"}}},
		new InfoPage() {pageType = PageType.Attention,
						tabName = "重要",
						widgetList = new List<InfoWidgetBase>(){new InfoWidgetType1(){widgetType = InfoWidgetBase.WidgetType.Type1, title = "internal test",
																						contentType = InfoWidgetBase.ContentType.HTML, content = "info/test01/index.html"},
																new InfoWidgetType2(){widgetType = InfoWidgetBase.WidgetType.Type2, title = "title2",
																						contentType = InfoWidgetBase.ContentType.HTML, content = "http://www.google.co.jp/",
																						startDate = "2015/08/01", endDate = "2015/08/03",
																						message = "Type2のタイトル"}}},
	};
	/// <summary>
	/// Its GameObject becomes the parent of every page created in PrepScreen, and it is activated
	/// once the pages are assigned.
	/// </summary>
	public CarouselControl carouselCtrl;

	/// <summary>
	/// Row and web view frame prefabs are loaded on first use and kept for later calls.
	/// </summary>
	private UnityEngine.GameObject prefabInfoWidgetType1;
	private UnityEngine.GameObject prefabInfoWidgetType2;
	private UnityEngine.GameObject prefabInfoWebViewWindow;

	/// <summary>
	/// One cached tab prefab per PageType below Num, filled lazily by GetPrefabTab.
	/// </summary>
	private UnityEngine.GameObject[] tabPrefabCacheTbl = new UnityEngine.GameObject[3];

	// Webビュー
	private UnityEngine.GameObject webViewWindowObject;
	// Dialog
	private DialogBase dialog;

	// タブプレハブ取得処理
	private UnityEngine.GameObject GetPrefabTab(PageType pageType)
	{
		// Each case loads its prefab only when the slot is empty, so later calls return the cached
		// object. Any other value, including Num, falls through to null.
		switch (pageType)
		{
		case PageType.Top:
			if (tabPrefabCacheTbl[(int)pageType] == null)
			{
				tabPrefabCacheTbl[(int)pageType] = Torravan.BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/SceneUI/SceneInformation/InformationTop.prefab");
			}
			return tabPrefabCacheTbl[(int)pageType];

		case PageType.Event:
			if (tabPrefabCacheTbl[(int)pageType] == null)
			{
				tabPrefabCacheTbl[(int)pageType] = Torravan.BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/SceneUI/SceneInformation/InformationEvent.prefab");
			}
			return tabPrefabCacheTbl[(int)pageType];

		case PageType.Attention:
			if (tabPrefabCacheTbl[(int)pageType] == null)
			{
				tabPrefabCacheTbl[(int)pageType] = Torravan.BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/SceneUI/SceneInformation/InformationAttention.prefab");
			}
			return tabPrefabCacheTbl[(int)pageType];
		}
		return null;
	}

	/// <summary>
	/// 画面作成
	/// </summary>
	public void PrepScreen()
	{
		// プレハブ読み込み
		if (prefabInfoWidgetType1 == null)
		{
			prefabInfoWidgetType1 = Torravan.BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/SceneUI/SceneInformation/InfoWidgetType1.prefab");
		}
		if (prefabInfoWidgetType2 == null)
		{
			prefabInfoWidgetType2 = Torravan.BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/SceneUI/SceneInformation/InfoWidgetType2.prefab");
		}

		// Pages go under the carousel's own GameObject, not under this component's.
		UnityEngine.GameObject thisGameObject = carouselCtrl.gameObject;

		List<UnityEngine.GameObject> pageList = new List<UnityEngine.GameObject>();
		List<string> tabNameList = new List<string>();
		
		// タブ、タブウィンドウのページ作成
		for (int i = 0; i < pageDataTbl.Length; ++i)
		{
			UnityEngine.GameObject prefabTab = GetPrefabTab(pageDataTbl[i].pageType);
			
			UnityEngine.GameObject pageTab = NGUITools.AddChild(thisGameObject, prefabTab);
			pageList.Add(pageTab);
			
			string name = pageDataTbl[i].tabName;
			tabNameList.Add(name);
		}
		// The carousel receives the full page list before its GameObject is activated and before
		// its tabs are requested below.
		carouselCtrl.pages = pageList;
		thisGameObject.SetActive(true);
		
		// タブの名前を変更
		List<UnityEngine.GameObject> tabs = carouselCtrl.GetTabs();
		// Tab i gets tabNameList[i], so GetTabs must return no more tabs than pageDataTbl has
		// entries, or the index runs past the list.
		for (int i = 0; i < tabs.Count; ++i)
		{
			tabs[i].GetComponent<TabElement>().SetText(tabNameList[i]);
		}
		
		// pageList and pageDataTbl share indices because the first loop added exactly one page per
		// table entry.
		for (int i = 0; i < pageDataTbl.Length; ++i)
		{
			// The page is activated while its rows are built, laid out and measured, then put back
			// into whatever active state it had before.
			bool activeFlag = pageList[i].activeSelf;
			pageList[i].SetActive(true);

			// スクロールビューの向き、当たり判定を変更
			UnityEngine.Transform transList = pageList[i].transform.FindChild("List");
			UnityEngine.BoxCollider scrollCollider = transList.gameObject.GetComponent<UnityEngine.BoxCollider>();

			UnityEngine.Transform transScroll = transList.FindChild("ScrollView");
			UIScrollView scrollView = transScroll.gameObject.GetComponent<UIScrollView>();

			WidgetCommonScrollView.AdjustMovement(scrollView);

			UnityEngine.Transform transTable = transScroll.FindChild("Table");
			UnityEngine.GameObject tableObj = transTable.gameObject;

			InfoPage page = pageDataTbl[i];
			int widgetNum = page.widgetList.Count;
			for (int w = 0; w < widgetNum; ++w)
			{
				// Rows are created under the table in list order; a widgetType other than Type1 or
				// Type2 produces no row.
				switch (page.widgetList[w].widgetType)
				{
				case InfoWidgetBase.WidgetType.Type1:
					UnityEngine.GameObject widgetInfo = NGUITools.AddChild(tableObj, prefabInfoWidgetType1);
					// The row index is padded to three digits, e.g. w = 5 gives "005type1" and w =
					// 12 gives "012type1".
					widgetInfo.name = string.Format("{0:000}type1", w);
					SetInfoWidgetParam1(page.widgetList[w], widgetInfo);
					// The widget data itself is the button parameter, so OnButtonInfo receives the
					// InfoWidgetBase of the clicked row.
					Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(widgetInfo, OnButtonInfo, page.widgetList[w]);
					break;
				case InfoWidgetBase.WidgetType.Type2:
					widgetInfo = NGUITools.AddChild(tableObj, prefabInfoWidgetType2);
					widgetInfo.name = string.Format("{0:000}type2", w);
					SetInfoWidgetParam2(page.widgetList[w], widgetInfo);
					Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(widgetInfo, OnButtonInfo, page.widgetList[w]);
					break;
				}
			}
			// Reposition lays out the new rows before SetScrollCollision reads the scroll view's
			// bounds, so the measured size includes every row.
			tableObj.GetComponent<UITable>().Reposition();

			SetScrollCollision(scrollCollider, scrollView, tableObj);

			pageList[i].SetActive(activeFlag);
		}
	}

	/// <summary>
	/// Webページボタン処理：戻る
	/// </summary>
	private void OnButtonWebViewGoBack(object param)
	{
		// Only forwards to a live web view instance; with none open, the click just logs.
		UnityEngine.Debug.Log("OnButtonWebViewGoBack");
		if (WebView.WebViewWindow.instance != null)
		{
			WebView.WebViewWindow.instance.GoBack();
		}
	}

	/// <summary>
	/// Webページボタン処理：進む
	/// </summary>
	private void OnButtonWebViewGoForward(object param)
	{
		// Same as going back: forwarded only when a web view instance exists.
		UnityEngine.Debug.Log("OnButtonWebViewGoForward");
		if (WebView.WebViewWindow.instance != null)
		{
			WebView.WebViewWindow.instance.GoForward();
		}
	}

	/// <summary>
	/// Webページボタン処理：終了
	/// </summary>
	private void OnButtonWebViewClose(object param)
	{
		// param must be a bool, or the unboxing cast throws. The close button and the scenechange
		// message pass true, so the web view instance is closed first. OnWebviewClosed passes
		// false and only removes the frame object.
		bool destroyFlag = (bool)param;

		if (destroyFlag && WebView.WebViewWindow.instance != null)
		{
			WebView.WebViewWindow.instance.Close();
		}

		if (webViewWindowObject != null)
		{
			// Removes the frame prefab created in OnButtonInfo, together with its buttons and
			// corner markers.
			UnityEngine.Object.Destroy(webViewWindowObject);
		}
	}

	/// <summary>
	/// info表示ボタン処理
	/// </summary>
	private void OnButtonInfo(object param)
	{

		// param is the row's InfoWidgetBase attached in PrepScreen.
		InfoWidgetBase widget = (InfoWidgetBase)param;
		UnityEngine.Debug.Log("OnButtonInfo:" + widget.title);

		switch (widget.contentType)
		{
		case InfoWidgetBase.ContentType.HTML:
			Torravan.DebugUtils.Log("CallWebView=" + widget.content);

			// The nearest camera above this component is passed to WebViewWindow.Create along with
			// the two corner objects found below.
			UnityEngine.Camera camera = NGUITools.FindInParents<UnityEngine.Camera>(gameObject);

			if (prefabInfoWebViewWindow == null)
			{
				prefabInfoWebViewWindow = Torravan.BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/SceneUI/SceneInformation/InfoWebViewWindow.prefab");
			}

			UnityEngine.GameObject pointLeftTop = null;
			UnityEngine.GameObject pointRightBottom = null;
			UnityEngine.GameObject btnClose = null;
			UnityEngine.GameObject btnGoBack = null;
			UnityEngine.GameObject btnGoForward = null;

			// シーン親オブジェクト取得
			UnityEngine.GameObject ngui_root = Torravan.SceneManager.instance.GetNowSceneUI();
			// The frame is parented to the current scene's UI root rather than to this object. Its
			// reference replaces any previous one held in webViewWindowObject.
			webViewWindowObject = NGUITools.AddChild(ngui_root, prefabInfoWebViewWindow);

			UnityEngine.Transform transChild = null;
			
			UnityEngine.Transform transPanel = webViewWindowObject.transform.FindChild("Panel");
			UIPanel panel = transPanel.gameObject.GetComponent<UIPanel>();
			// Depth sets this NGUI panel's draw order; panels with higher depth draw over lower
			// ones.
			panel.depth = 40;

			// Every child lookup is optional: a missing child leaves its variable null, and that
			// null is what gets passed on below.
			transChild = transPanel.FindChild("PointLeftTop");
			if (transChild != null)
			{
				pointLeftTop = transChild.gameObject;
			}
			transChild = transPanel.FindChild("PointRightBottom");
			if (transChild != null)
			{
				pointRightBottom = transChild.gameObject;
			}
			transChild = transPanel.FindChild("ButtonClose");
			if (transChild != null)
			{
				btnClose = transChild.gameObject;
			}
			transChild = transPanel.FindChild("ButtonGoBack");
			if (transChild != null)
			{
				btnGoBack = transChild.gameObject;
			}
			transChild = transPanel.FindChild("ButtonGoForward");
			if (transChild != null)
			{
				btnGoForward = transChild.gameObject;
			}

			// Only the close button passes true, so closing from it also closes the web view
			// instance; back and forward pass no parameter.
			Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(btnClose, OnButtonWebViewClose, true);
			Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(btnGoBack, OnButtonWebViewGoBack, null);
			Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(btnGoForward, OnButtonWebViewGoForward, null);

			// dialog is the last text dialog opened by this component, or null if none has been
			// opened yet.
			WebView.WebViewWindow.Create(widget.content, OnWebviewClosed, OnWebviewReceivedMessage, camera, pointLeftTop, pointRightBottom, dialog);
			break;

		case InfoWidgetBase.ContentType.TEXT:

			// Dialog初期設定
			NormalDialog.InitParam InitParam;
			// Builds a one-button dialog, 660 by 1100, showing the widget's text, with an OK label
			// taken from the localization key Common.Ok. Pressing the button calls
			// OnDialogButtonPressed.
			InitParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.One, new UnityEngine.Vector2(660, 1100), "お知らせ", widget.content, string.Empty,
												Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"), string.Empty,
												OnDialogButtonPressed, null,
												"Normal",
												Torravan.BundleResource.Load<UnityEngine.GameObject>("Common/Dialog/InfoTextDialog.prefab"));
			// A top-left pivot anchors the message at the dialog's top-left corner, so multi-line
			// text flows downward from there.
			InitParam.messagePivot = UIWidget.Pivot.TopLeft;

			// Kept in the field so OnDialogButtonPressed can close it; opening another text dialog
			// replaces the reference.
			dialog = NormalDialog.Create(this.gameObject, InitParam);
			break;
		}
	}

	private void OnWebviewReceivedMessage(UniWebViewMessage mes)
	{
		Torravan.DebugUtils.Log("OnReceivedMessage");
		Torravan.DebugUtils.Log("raw=" + mes.rawMessage);
		Torravan.DebugUtils.Log("path=" + mes.path);
		
		// Only the scenechange path is acted on; every other message is just logged. The scene
		// argument must match a SceneName member name exactly: "Title" gives SceneName.Title,
		// while "title" gives Invalid, which is still passed to ChangeScene.
		if (mes.path == "scenechange")
		{
			UnityEngine.GameObject sceneObject = Torravan.SceneManager.instance.GetNowSceneGameObject();
			// The current scene GameObject must carry SceneInformation, or scene is null and the
			// ChangeScene call throws.
			SceneInformation scene = sceneObject.GetComponent<SceneInformation>();

			string sceneString = mes.args["scene"];
			UnityEngine.Debug.Log("sceneString=" + sceneString);

			SceneManager.SceneName sceneName = ConvertSceneNumberFromName(sceneString);
			UnityEngine.Debug.Log("sceneName=" + sceneName);

			// The scene change is requested first, then the window is closed with true, which
			// closes the web view instance and destroys its frame.
			scene.ChangeScene(sceneName);

			OnButtonWebViewClose(true);
		}
	}

	/// <summary>
	/// WebViewが閉じた
	/// </summary>
	private void OnWebviewClosed()
	{
		UnityEngine.Debug.Log("OnWebviewClosed!!");
		OnButtonWebViewClose(false);
	}

	/// <summary>
	/// 自分が削除された際の処理
	/// </summary>
	private void OnDestroy()
	{
		// Unity calls this when the component is destroyed; it switches the shared menu collision
		// mask off.
		Menu.MenuCollisionMask.instance.Off();
	}

	/// <summary>
	/// ダイアログのボタン処理
	/// </summary>
	private void OnDialogButtonPressed(object param)
	{
		// Closes the dialog stored by the TEXT branch of OnButtonInfo.
		dialog.Close();
	}

	/// <summary>
	/// スクロールの当たり判定設定＆スクロール判定
	/// </summary>
	private void SetScrollCollision(UnityEngine.BoxCollider scrollCollider, UIScrollView scrollView, UnityEngine.GameObject tableObj)
	{
		// Without a scroll view, the collider and the rows' drag components keep their prefab
		// state.
		if (scrollView == null)
		{
			return;
		}
		
		bool isScroll = false;
		// finalClipRegion holds centre x, centre y, width and height, so content width is compared
		// with z and content height with w. For a vertical view clipped to 800 units, content 900
		// tall enables scrolling, while content 700 tall does not. A movement other than
		// horizontal or vertical always counts as not scrollable.
		if (scrollView.movement == UIScrollView.Movement.Horizontal)
		{
			UnityEngine.Vector4 clipRegion = scrollView.panel.finalClipRegion;
			if (scrollView.bounds.size.x > clipRegion.z)
			{
				isScroll = true;
			}
		}
		else if (scrollView.movement == UIScrollView.Movement.Vertical)
		{
			UnityEngine.Vector4 clipRegion = scrollView.panel.finalClipRegion;
			if (scrollView.bounds.size.y > clipRegion.w)
			{
				isScroll = true;
			}
		}
		
		if (isScroll)
		{
			// スクロール可能
			if (scrollCollider != null)
			{
				scrollCollider.enabled = true;
			}
		}
		else
		{
			// スクロール不可能
			if (scrollCollider != null)
			{
				// When everything fits, the list collider and each row's UIDragScrollView are
				// disabled, so dragging the rows no longer moves the view.
				scrollCollider.enabled = false;
			}
			
			UIDragScrollView[] arrayScroll = tableObj.GetComponentsInChildren<UIDragScrollView>();
			foreach (UIDragScrollView row in arrayScroll)
			{
				row.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// info パラメータ セットアップ
	/// </summary>
	private void SetInfoWidgetParamBase(InfoWidgetBase widget, UnityEngine.GameObject obj)
	{
		// A missing Title child or label leaves the row untouched; the Date and Message lookups in
		// SetInfoWidgetParam2 tolerate absent labels the same way.
		UnityEngine.Transform transTitle = obj.transform.FindChild("Title");
		if (transTitle != null)
		{
			UILabel title = transTitle.gameObject.GetComponent<UILabel>();
			if (title != null)
			{
				title.text = widget.title;
			}
		}
	}
	
	/// <summary>
	/// info widgetのパラメータセットアップ type1
	/// </summary>
	private void SetInfoWidgetParam1(InfoWidgetBase _widget, UnityEngine.GameObject obj)
	{
		SetInfoWidgetParamBase(_widget, obj);
	}

	/// <summary>
	/// info widgetのパラメータセットアップ type2
	/// </summary>
	private void SetInfoWidgetParam2(InfoWidgetBase _widget, UnityEngine.GameObject obj)
	{
		SetInfoWidgetParamBase(_widget, obj);

		InfoWidgetType2 widget = (InfoWidgetType2)_widget;

		UnityEngine.Transform transDate = obj.transform.FindChild("Date");
		if (transDate != null)
		{
			UILabel date = transDate.gameObject.GetComponent<UILabel>();
			if (date != null)
			{
				// The date label shows the start and end strings joined with " to ", with no date
				// parsing or formatting.
				date.text = widget.startDate + " to " + widget.endDate;
			}
		}

		UnityEngine.Transform transMessage = obj.transform.FindChild("Message");
		if (transMessage != null)
		{
			UILabel message = transMessage.gameObject.GetComponent<UILabel>();
			if (message != null)
			{
				message.text = widget.message;
			}
		}
	}

	private SceneManager.SceneName ConvertSceneNumberFromName(string name)
	{
		// Linear search over every SceneName value, comparing ToString output. The match is exact
		// and case sensitive, and an unknown name or null yields Invalid.
		System.Array arr = System.Enum.GetValues(typeof(SceneManager.SceneName));
		foreach (SceneManager.SceneName value in arr)
		{
			if (name == value.ToString())
			{
				return value;
			}
		}

		return SceneManager.SceneName.Invalid;
	}
}
