/*
 * Shows a web page in a web view window placed between two anchor points inside a dialog, and
 * closes the dialog when that window closes. InitParam.Create fills in the parameters and loads
 * the prefab, and Create adds the component and runs Init. Init stores the caller's button
 * callback and hands the base dialog a wrapper instead, so the caller's callback always runs
 * through HookCallbackFunc. OnWebviewClosed calls that callback only if the button path has not
 * already done so. Each frame, Update polls the window's loading state to show or hide the loading
 * indicator, and it can re-enable the center button.
 */
using FOX3api;
using UnityEngine;
using Torravan;
using WebView;
using System.IO;

// Webビュー表示機能付きのダイアログ
public class InfoWebViewDialog : DialogBase
{
	public class InitParam : DialogBase.InitParam
	{
		/// <summary>
		/// Passed both to the web view window and to the web view log in MakeWebView.
		/// </summary>
		public string url;
		public bool fullWidth;
		/// <summary>
		/// Create does not set this, so the caller assigns it afterwards; when it is non-empty,
		/// MakeWebView shows it in the "Dialog/Version" label.
		/// </summary>
		public string version;

		public static readonly Vector2 defaultSize = new Vector2(960.0f, 1280.0f);

		public static InfoWebViewDialog.InitParam Create(
            Vector2 size, 
            string title, 
            string buttonCenter, 
            SimpleButtonBase.buttonCallBack callback,
            string _url,
            bool fullWidth = true,
            string bodyName = "Normal"
        )
		{
			InfoWebViewDialog.InitParam initParam = new InfoWebViewDialog.InitParam();

            // プレハブ組み込みのボタンを押した時に呼んでほしい動作は
			// callbackの中に書かずhookCallbackのほうに記載してください
			initParam.buttonType    = DialogBase.ButtonType.One;
			initParam.size          = size;
			initParam.title         = title;
			initParam.message       = string.Empty;
			initParam.buttonCenter  = buttonCenter;
			initParam.callback      = callback;
			initParam.bodyName      = bodyName;

			initParam.customPrefab = BundleResource.Load<GameObject>("Init/Prefabs/Common/Dialog/InfoWebViewDialog.prefab");
            initParam.url = _url;
            initParam.fullWidth = fullWidth;
			return initParam;
		}
	}

	/// <summary>
	/// Kept so that MakeWebView can read url, fullWidth and version after Init.
	/// </summary>
	private InfoWebViewDialog.InitParam _initParam;
	/// <summary>
	/// The caller's original callback, saved before Init overwrites initParam.callback with the
	/// wrapper.
	/// </summary>
	private SimpleButtonBase.buttonCallBack hookCallback;

	/// <summary>
	/// Mirrors what was last sent to CommMarkPanel, so SetDisp is only called when the loading
	/// state changes.
	/// </summary>
	private bool bCommMarkVisible = false;
	private Torravan.Timer closeButtonEnableTimer = null;

	/// <summary>
	/// Set when the hook callback has run, so OnWebviewClosed does not call it a second time.
	/// </summary>
	private bool bCalledCallback = false;


	public static InfoWebViewDialog Create (
		GameObject go, 
		InfoWebViewDialog.InitParam initParam,
		float closeButtonEnableTime = 0f
	)
	{

		InfoWebViewDialog dialog = go.AddComponent<InfoWebViewDialog>();

		dialog.Init(initParam, closeButtonEnableTime);
        
		return dialog;
	}

    private void HookCallbackFunc(object param)
    {
        // With no hook callback nothing runs and bCalledCallback stays false.
        if (hookCallback != null)
        {
            bCalledCallback = true;
            hookCallback(param);
        }
    }
    
    private void Init(InfoWebViewDialog.InitParam initParam, float closeButtonEnableTime)
	{
		_initParam = initParam;
        bCalledCallback = false;

		// 閉じる時呼ばれるコールバックを一時的に退避
		hookCallback = _initParam.callback;

		// 通常のbase.Initの呼び方はここからコールバックをもらわない
		// _initParam.callbackには自クラスの
		// 閉じるコールバック処理
		_initParam.callback = (param) =>
		{
            HookCallbackFunc(param);
		};

		// initParam and _initParam are the same object, so the base dialog receives the wrapper,
		// not the caller's callback.
		base.Init(initParam);

		// Runs after base.Init because it looks up children of the base dialog object.
		MakeWebView();

		// WebView開いてすぐは×ボタン押せないようにしている(指定時間後押せるようにする)
		if (closeButtonEnableTime > 0.0f)
		{
			SetEnabled(DialogBase.ButtonPosition.Center, false);
			// Update re-enables the center button whenever this field is null, so with
			// closeButtonEnableTime 0 the button becomes usable on the first frame.
			closeButtonEnableTimer = Timer.Create(gameObject, closeButtonEnableTime, true);
		}
	}

	private void MakeWebView()
	{
		GameObject go = dialog.gameObject;
		Transform dgoTransform = go.transform;
		// Both anchors must exist under the dialog object; if one is missing, the .gameObject
		// access in the Create call throws.
		Transform pointLeftTop = dgoTransform.FindChild("PointLeftTop");
		Transform pointRightBottom = dgoTransform.FindChild("PointRightBottom");

		if (!string.IsNullOrEmpty(_initParam.version)) {
			var goVersion = dgoTransform.FindChild("Dialog/Version").gameObject;
			goVersion.SetActive(true);
			goVersion.GetComponent<UILabel>().text = _initParam.version;
		}

		Camera cameraOrg = NGUITools.FindInParents<Camera>(go);

        SingletonMono<ClientLogManager>.instance.SendLogWebView(_initParam.url);
		// The window reports back through OnWebviewClosed and OnWebviewReceivedMessage.
		WebViewWindow.Create( _initParam.url, OnWebviewClosed, OnWebviewReceivedMessage, cameraOrg, pointLeftTop.gameObject, pointRightBottom.gameObject, this, _initParam.fullWidth, true);
	}

	/////////////////////////////////////////////
	// UniWebView.csで呼ばれるコールバック
	private void OnWebviewReceivedMessage(UniWebViewMessage mes) {
		DebugUtils.Log("OnReceivedMessage", DebugUtils.Hockey.SEND_NEVER);
		DebugUtils.Log("raw=" + mes.rawMessage, DebugUtils.Hockey.SEND_NEVER);
		DebugUtils.Log("path=" + mes.path, DebugUtils.Hockey.SEND_NEVER);

		// Any other message path is only logged and ignored.
		if (mes.path != "scenechange") return;

		GameObject parentGo = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();

		// If the current scene has no SceneHome, no scene change happens, but the web view is
		// still closed below.
		SceneHome sceneHome = parentGo.GetComponent<SceneHome>();

		// Webから呼ばれるシーン名は文字列なので数値に変換する
		string sceneString = mes.args["scene"];
		DebugUtils.Log("sceneString=" + sceneString, DebugUtils.Hockey.SEND_NEVER);
		SceneManager.SceneName sceneName = MenuUtil.ConvertSceneNumberFromName(sceneString);
		DebugUtils.Log("sceneName=" + sceneName, DebugUtils.Hockey.SEND_NEVER);


        if( sceneHome != null )
        {
            sceneHome.ChangeScene(sceneName);
        }
        
		// Passing true makes OnButtonWebViewClose close the window itself.
		OnButtonWebViewClose(true);
	}

	private void OnButtonWebViewClose(object param)
	{
		// The unboxing cast throws unless param is a boxed bool; callers in this class pass true
		// or false.
		var bNormalClose = (bool)param;

		WebViewWindow wv = WebViewWindow.instance;
		// false comes from OnWebviewClosed, where the window has already closed, so Close is not
		// called on it again.
		if (bNormalClose && wv != null)
		{
			wv.Close();
		}

		if (bCommMarkVisible)
		{
			bCommMarkVisible = false;
			SingletonMono<CommMarkPanel>.instance.SetDisp(bCommMarkVisible);
		}
	}

	private void OnWebviewClosed()
	{
		DebugUtils.Log("OnWebviewClosed!!", DebugUtils.Hockey.SEND_NEVER);

		// Makes sure the caller's callback still runs when the web view is closed from its own
		// side.
		if (!bCalledCallback)
		{
			HookCallbackFunc(null);
		}

		Close();
		OnButtonWebViewClose(false);
	}

	protected override void ExtendClose()
	{
		// Closing the dialog by the base path also closes the web view window and hides the
		// indicator.
		OnButtonWebViewClose(true);
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		            // Webページ読み込み中はくるくるさせる
		WebViewWindow web = WebViewWindow.instance;
		// With no window instance, the indicator is left in whatever state it was in.
		if (web != null)
		{
			if (web.IsLoading())
			{
				if (!bCommMarkVisible)
				{
					bCommMarkVisible = true;
					SingletonMono<CommMarkPanel>.instance.SetDisp(bCommMarkVisible);
				}
			}
			else
			{
				if (bCommMarkVisible)
				{
					bCommMarkVisible = false;
					SingletonMono<CommMarkPanel>.instance.SetDisp(bCommMarkVisible);
				}
			}
		}

		// WebViewを先に開いて、ボタンを一定時間無効にする機能
		if (closeButtonEnableTimer == null) {
			SetEnabled(ButtonPosition.Center, true);
		}
	}
}
