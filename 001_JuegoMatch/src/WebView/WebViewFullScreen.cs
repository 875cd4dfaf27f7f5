/*
 * Shows a URL in a full-screen embedded web view, driven as a small state machine in Update.
 * Create makes a single GameObject, and Setup stores the URL, callbacks and toolbar flag and
 * enters Wait. The next Update opens the view and enters Loading, and OnLoadComplete moves it to
 * Show. Close requests move it to Close, which fires the close callback, destroys the object and
 * ends in End. Page messages go to the caller's callback, and a close message tears the view down.
 * The busy indicator is shown while loading and hidden on completion or destruction.
 */
using UnityEngine;

using Torravan;

namespace WebView
{
    public class WebViewFullScreen : MonoBehaviour
    {
        /// <summary>
        /// Set only after a successful Setup and cleared in OnDestroy, so Create allows one live
        /// instance at a time.
        /// </summary>
        public static WebViewFullScreen instance;
        private UniWebView _webView;

        enum Mode
        {
            Nop = 0,
            Wait,
            Loading,
            Show,
            Close,
            End
        }

        /// <summary>
        /// Frames to stay in Wait mode. Setup sets it to 0, so the view opens on the first Update.
        /// </summary>
        private int waitCounter;
        private CloseCallback closeCallback;
        private ReceivedMessageCallback receivedMessageCallback;

        private string baseUrl;
        private string accessUrl;
        private Mode mode;
        private bool toolBar;
        private bool spinnerDisp;

        /// <summary>
        /// Returns null without creating anything while an instance already exists.
        /// </summary>
        public static GameObject Create(
            string url, 
            CloseCallback _closeCallback, 
            ReceivedMessageCallback _receivedMessageCallback , 
            bool _toolBar = false)
        {
            if (instance == null)
            {
                GameObject go = new GameObject();
                if (go != null)
                {
                    Debug.Log("WebViewFullScreen:Create");
                    go.name = "WebViewFullScreen";

                    // Awake runs inside AddComponent and sets Nop, so Setup, called afterwards,
                    // leaves the object in Wait.
                    var obj = go.AddComponent<WebViewFullScreen>();
                    if (obj.Setup(url, _closeCallback, _receivedMessageCallback, _toolBar))
                    {
                        instance = obj;
                        return go;
                    }
                    Destroy(go);
                    Debug.Log("WebView.Error:WebViewFullScreen.Create to Setup");
                    return null;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                Debug.Log("WebView.Error:WebViewFullScreen.Create Already Exist");
            }

            return null;
        }

        /// <summary>
        /// Forced, so it closes from any mode, including Wait and Loading.
        /// </summary>
        public void Close()
        {
            // 呼ばれた場合は強制的に閉じる
            pushClose(true);
        }

        public bool Setup(string url, 
            CloseCallback _closeCallback, 
            ReceivedMessageCallback _receivedMessageCallback, 
            bool _toolBar = false)
        {

            Debug.Log("WebViewFullScreen:Setup");

            baseUrl = url;
            closeCallback = _closeCallback;
            receivedMessageCallback = _receivedMessageCallback;
            toolBar = _toolBar;

            waitCounter = 0;
            mode = Mode.Wait;
            spinnerDisp = false;

            return true;
        }

        void Awake()
        {
            Debug.Log("WebViewFullScreen:AWAKE");
            mode = Mode.Nop;
        }

        // ベースになるURLからアクセスするURLを作成する
        void makeAccessURL() {
            string _s = baseUrl.ToLower();
            if ((_s.FastStartsWith("http://") == true) ||
                (_s.FastStartsWith("https://") == true))
            {
                //	URLのスキームが、http or https がついていた場合は
                accessUrl = baseUrl;
            }
            else
            {
                //	ファイル
                string _d = string.Empty;
                if (_s[0] != '/')
                {
                    _d = "/";
                }
                accessUrl = "file:///android_asset" + _d + baseUrl;
            }
        }

        void openWebView()
        {
            // アクセスするURLを作る
            makeAccessURL();

            Debug.Log("UniWeb LoadUrl:" + accessUrl + " toolbar=" + toolBar);

            //「非サポート対象は、ローディング中の表示を行わずにクローズさせる」 
            if (isSupportWebView() == true)
            {
                // Reuses an existing web view component; otherwise it adds one and subscribes to
                // its four events.
                _webView = GetComponent<UniWebView>();
                if (_webView == null)
                {
                    Debug.Log("openWebView:Setup:webView");

                    _webView = base.gameObject.AddComponent<UniWebView>();
                    _webView.OnReceivedMessage += OnReceivedMessage;
                    _webView.OnLoadComplete += OnLoadComplete;
                    _webView.OnWebViewShouldClose += OnWebViewShouldClose;
                    _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
                }
                else
                {
                    Debug.Log("openWebView:Setup:already.webView");
                }

                // With the toolbar enabled on iPhone or Mac a 44-unit inset is kept; in every
                // other case the view fills the screen.
                if (SystemInfo.operatingSystem.Contains("iPhone") && toolBar)
                {
                    _webView.insets = new UniWebViewEdgeInsets(0, 0, 44, 0);
                }
                else
                if (SystemInfo.operatingSystem.Contains("Mac") && toolBar)
                {
                    _webView.insets = new UniWebViewEdgeInsets(0, 0, 44, 0);
                }
                else
                {
                    _webView.insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
                }

                _webView.url = accessUrl;
                _webView.Load();

                // The busy indicator stays on until OnLoadComplete or OnDestroy turns it off.
                spinnerDisp = true;
                SingletonMono<CommMarkPanel>.instance.SetDisp(true);
            }
            else
            {
                Debug.Log("openWebView:Setup:No support");
                // Unsupported platforms skip loading and go straight to Show, where any mouse
                // release closes the view.
                mode = Mode.Show;
            }
        }

        /// <summary>
        /// Honored only in Show, so requests made while waiting or loading are ignored.
        /// </summary>
        public void pushClose()
        {
            Debug.Log("UniWeb CloseWebView");
            if (mode == Mode.Show)
            {
                mode = Mode.Close;
            }
        }

        // 強制的に終了させる
        public void pushClose(bool isForce)
        {
            Debug.Log("UniWeb CloseWebView");
            if ((mode == Mode.Show) || (isForce == true))
            {
                mode = Mode.Close;
            }
        }

        /// <summary>
        /// Drives the life cycle Wait → Loading (openWebView) → Show (set by OnLoadComplete, or
        /// directly on unsupported platforms) → Close → End.
        /// </summary>
        void Update()
        {
            switch (mode)
            {
                case Mode.Nop:  
                    break;

                case Mode.Wait: 
                    waitCounter --;
                    if (waitCounter <= 0) {
                        waitCounter = 0;
                        mode = Mode.Loading;
                        openWebView();
                    }
                    break;

                case Mode.Loading:
                    break;

                case Mode.Show: 
                    if (isSupportWebView() == false)
                    {
                        if (Input.GetMouseButtonUp(0))
                        {
                            Debug.Log("TouchRelease to Close");
                            pushClose();
                        }
                    }
                    else
                    {
                        if (SystemInfo.operatingSystem.Contains("Mac"))
                        {
                            if (Input.GetMouseButtonUp(0))
                            {
                                // On Mac, a release within 44 pixels of the bottom screen edge
                                // closes the view; Unity measures mouse y from the bottom.
                                if (Input.mousePosition.y >= 0f)
                                {
                                    if (Input.mousePosition.y <= 44)
                                    {
                                        Debug.Log("TouchRelease to Close");
                                        pushClose();
                                    }
                                }
                            }
                        }
                    }
                    break;

                // The close callback runs before the object is destroyed, and End keeps this
                // branch from running again before destruction completes.
                case Mode.Close:
                    sendCloseCallback();
                    Destroy(base.gameObject);
                    mode = Mode.End;
                    break;

                case Mode.End:
                    break;

            }
        }

        // コールバックへ通知を送る
        void sendCloseCallback()
        {
            if (closeCallback != null)
            {
                closeCallback();
            }
        }

        // コールバックへ通知を送る
        void sendReceivedMessageCallback(UniWebViewMessage mes)
        {
            if (receivedMessageCallback != null)
            {
                receivedMessageCallback(mes);
            }
        }

        // SHOW対象かどうか
        bool isSupportWebView()
        {
            // Mac
            if (SystemInfo.operatingSystem.Contains("Mac"))
            {
                return true;
            }

			// iPhone
			if (SystemInfo.operatingSystem.Contains("iPhone"))
			{
				return true;
			}
			
            // andorid
            if (SystemInfo.operatingSystem.Contains("Android"))
            {
                return true;
            }

            // 其の他
            return false;
        }

        // Webページの読み込みが完了した
        void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            // Mode becomes Show even when loading failed, so the view can still be closed; it is
            // made visible only on success.
            spinnerDisp = false;
            SingletonMono<CommMarkPanel>.instance.SetDisp(false);

            mode = Mode.Show;
            Debug.Log("UniWeb OnLoadComplete SHOW:" + success);

            if (success)
            {
                webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
                if (toolBar)
                {
                    webView.ShowToolBar(false);
                }
                else
                {
                    webView.HideToolBar(false);
                }
            }
        }
        
        // メッセージをうけた
        void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            Debug.Log("OnReceivedMessage:" + message.path);

            // コールバック呼出し
            sendReceivedMessageCallback(message);

            if (string.Equals(message.path, "close"))
            {
                webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
                // Handlers are removed and _webView is cleared so no later event reaches this
                // object. The following pushClose takes effect only in Show.
                Destroy(webView);

                webView.OnReceivedMessage -= OnReceivedMessage;
                webView.OnLoadComplete -= OnLoadComplete;
                webView.OnWebViewShouldClose -= OnWebViewShouldClose;
                webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
                _webView = null;

                // じぶん自身も閉じる
                pushClose();
            }
        }

        /// <summary>
        /// Closes only when first is true, and only from Show.
        /// </summary>
        public void ShowAlertInWebview(float time, bool first)
        {
            if (first)
            {
                pushClose();
            }
        }
        
        void OnEvalJavaScriptFinished(UniWebView webView, string result) {
        }
        
        /// <summary>
        /// Returns true only for this object's own view, clearing it and requesting a close.
        /// </summary>
        bool OnWebViewShouldClose(UniWebView webView)
        {
            // 自身のWebViewの場合は 閉じさせる
            if (webView == _webView)
            {
                _webView = null;
                pushClose();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clearing instance lets Create run again. The busy indicator is turned off here if the
        /// object is destroyed mid-load.
        /// </summary>
        void OnDestroy()
        {
            instance = null;

            if (spinnerDisp)
            {
                SingletonMono<CommMarkPanel>.instance.SetDisp(false);
                spinnerDisp = false;
            }
        }
    }
}
