/*
 * Places the shared UniWebView from WebViewManager inside a screen rectangle marked by two scene
 * objects, and drives it with a per-frame state machine. Create allows only one window at a time.
 * Setup stores the callbacks, computes the insets and enters Wait. Update counts down three
 * frames, recomputes the position and loads the url. OnLoadComplete switches to Show; on failure
 * it retries error pages or loads the error page. In Show, the view hides while an NGUI dialog is
 * visible, unless a base dialog was given. Closing passes through Close mode, which runs the
 * callback, destroys the object, removes listeners and loads a blank page.
 */
using System;
using UnityEngine;
using Torravan;

namespace WebView
{
    public class WebViewWindow : MonoBehaviour
    {
        /// <summary>
        /// Limits the loads made for an error page. currentRetryCount is incremented before it is
        /// compared, so a value of 3 allows at most two reloads.
        /// </summary>
        const int retryCount = 3;
        //-------------------------------------------------
        // Variable
        //-------------------------------------------------
        public static WebViewWindow instance = null;
        private string startUrl = null;
        /// <summary>
        /// Set by the back key. OnLoadComplete then closes the window if the page it just loaded is
        /// blank.
        /// </summary>
        private bool isPressBack = false;
        private int currentRetryCount = 0;
        private UniWebView _webView = null;
        private float _webViewAlpha = 1.0f;
        /// <summary>
        /// Number of Update calls to wait in Wait mode before the page loads.
        /// </summary>
        private int waitCounter = 0;
        private CloseCallback closeCallback = null;
        private ReceivedMessageCallback receivedMessageCallback = null;
        private string baseUrl = null;
        private string accessUrl = null;
        /// <summary>
        /// True while CommMarkPanel is showing for a load. OnDestroy uses it to hide the panel if
        /// the window goes away mid-load.
        /// </summary>
        private bool spinnerDisp = false;

        private bool backButtonEnable = true;

        private GameObject objLeftTop = null;
        private GameObject objRightBottom = null;
        private Camera calcCamera = null;
        /// <summary>
        /// The four insets, in UniWebView pixels, measured from the left, top, right and bottom
        /// edges; calcPosition computes them.
        /// </summary>
        private int topLeftX = 0;
        private int topLeftY = 0;
        private int bottomRightX = 0;
        private int bottomRightY = 0;
        /// <summary>
        /// When non-null, Show mode no longer hides and shows the view to follow NGUI dialogs.
        /// </summary>
        private DialogBase baseDialog = null;
        /// <summary>
        /// Records the last Show or Hide call, so Update does not repeat the same call every frame.
        /// </summary>
        private bool isVisible = false;
        private bool fullWidth = false;

        private Mode mode = Mode.Nop;
        /// <summary>
        /// Nop runs until Setup, Wait counts frames, and Loading lasts until OnLoadComplete. Show
        /// means the page is displayed. Close is a one-frame teardown, and End means finished.
        /// </summary>
        enum Mode
        {
            Nop,
            Wait,
            Loading,
            Show,
            Close,
            End
        }
        //-------------------------------------------------
        // Method
        //-------------------------------------------------

        public static GameObject Create(string url, CloseCallback _closeCallback, ReceivedMessageCallback _receivedMessageCallback,
                Camera _calcCamera, GameObject _LeftTop, GameObject _RightBottom,
									   DialogBase baseDialog = null, bool fullWidth = false, bool isShowSpinnerWhenLoading = true)
		{
			if (instance == null) {
				GameObject go = new GameObject ();
				if (go != null) {
					DebugUtils.Log ("WebViewWindow:Create", DebugUtils.Hockey.SEND_NEVER);
					go.name = "WebViewWindow";
					WebViewWindow webView = go.AddComponent<WebViewWindow> ();
					// Must run before Setup, because Setup writes insets on _webView and Init is
					// what assigns it.
					webView.Init (url, isShowSpinnerWhenLoading);
					
					if (webView.Setup (url, _closeCallback, _receivedMessageCallback, _calcCamera,
                                    _LeftTop, _RightBottom, baseDialog, fullWidth)) {
						instance = webView;
						return go;
					} else {
						Destroy (go);
						DebugUtils.Log ("WebView.Error:WebViewWindow.Create to Setup", DebugUtils.Hockey.SEND_NEVER);
						return null;
					}
				} else {
					return null;
				}
			} else {
				DebugUtils.Log ("WebView.Error:WebViewWindow.Create Already Exist", DebugUtils.Hockey.SEND_NEVER);
				return null;
			}
			
		}
        void Init(string url, bool isShowSpinnerWhenLoading)
        {
			startUrl = url;
			_webView = WebViewManager.instance.webView;
			_webView.SetShowSpinnerWhenLoading (isShowSpinnerWhenLoading);

			backButtonEnable = true;
			// Hide, then a blank page, then Show clears the previous page out of the shared view
			// before the new url loads.
			Hide ();
			WebViewManager.instance.LoadBlank ();
			Show ();
        }

        public void SetShowSpinnerWhenLoading(bool flag)
        {
            if (_webView != null)
            {
                _webView.SetShowSpinnerWhenLoading(flag);
            }
        }

        public void SetBackButtonEnable(bool sw)
        {
            backButtonEnable = sw;
        }

        /// <summary>
        /// Forces Close mode from any state. The teardown runs on the next Update.
        /// </summary>
        public void Close()
        {
            pushClose(true);
        }

        /// <summary>
        /// Runs the Close-mode teardown now rather than on the next frame. Unity delays Destroy
        /// until the end of the frame, so the lines after it still run. The view is hidden through
        /// WebViewManager because _webView may already be null.
        /// </summary>
        public void CloseImmediate()
        {
            sendCloseMessage();
            Destroy(this.gameObject);

            WebViewManager.instance.RemoveAllListeners();
            this.SetShowSpinnerWhenLoading(false);
            WebViewManager.instance.LoadBlank();
            WebViewManager.instance.webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
            mode = Mode.End;
        }

        /// <summary>
        /// Projects both corner objects to screen points with calcCamera and clamps them to the
        /// screen. The top-left y becomes a distance from the top (h - y) and the bottom-right x a
        /// distance from the right (w - x). All four values are then scaled by the ratio of
        /// UniWebView to Unity screen size. Example: with 1080x1920 and 540x960 the ratio is 0.5. A
        /// top-left of (60,1800) gives left 30 and top 60; a bottom-right of (1020,300) gives right
        /// 30 and bottom 150.
        /// </summary>
        private bool calcPosition(bool isFirst = false)
        {
            int oldTopLeftY = this.topLeftY;
            int oldTopLeftX = this.topLeftX;
            int oldBottomRightY = this.bottomRightY;
            int oldBottomRightX = this.bottomRightX;

            int uniW = UniWebViewHelper.screenWidth;
            int uniH = UniWebViewHelper.screenHeight;
            int w = Screen.width;
            int h = Screen.height;
            float rateW = (float)uniW / (float)w;
            float rateH = (float)uniH / (float)h;

            DebugUtils.Log("calcPos:w=" + Screen.width + " h=" + Screen.height
                + " uniW=" + uniW + " uniH=" + uniH
                + " rateW=" + rateW + " rateH=" + rateH
                + "------------------", DebugUtils.Hockey.SEND_NEVER);

            Vector3 screenPt = calcCamera.WorldToScreenPoint(objLeftTop.transform.position);

            DebugUtils.Log("leftTop:poslocal x=" + objLeftTop.transform.position.x
                + " y=" + objLeftTop.transform.position.y, DebugUtils.Hockey.SEND_NEVER);
            DebugUtils.Log("       :pos1 x=" + screenPt.x
                    + " y=" + screenPt.y, DebugUtils.Hockey.SEND_NEVER);
            // Clamps x at 0 and caps the rounded-up y at h, so topLeftX and topLeftY are never
            // negative.
            if (screenPt.x <= 0)
            {
                screenPt.x = 0;
            }
            screenPt.y = Mathf.Ceil(screenPt.y);
            if (screenPt.y >= h)
            {
                screenPt.y = h;
            }
            DebugUtils.Log("       :pos2 x=" + screenPt.x
                    + " y=" + screenPt.y, DebugUtils.Hockey.SEND_NEVER);

            int topX = (int)screenPt.x;
            int topY = (int)screenPt.y;
            this.topLeftX = topX;
            this.topLeftY = h - topY;
            DebugUtils.Log("       :out x=" + topLeftX
                    + " y=" + topLeftY, DebugUtils.Hockey.SEND_NEVER);

            screenPt = calcCamera.WorldToScreenPoint(objRightBottom.transform.position);

            DebugUtils.Log("rightBottom:poslocal x=" + objRightBottom.transform.position.x
                    + " y=" + objRightBottom.transform.position.y, DebugUtils.Hockey.SEND_NEVER);
            DebugUtils.Log("           :pos1 x=" + screenPt.x
                    + " y=" + screenPt.y, DebugUtils.Hockey.SEND_NEVER);
            // Caps the rounded-up x at w and raises y to at least 0, so bottomRightX and
            // bottomRightY are never negative.
            screenPt.x = Mathf.Ceil(screenPt.x);
            if (screenPt.x >= w)
            {
                screenPt.x = w;
            }
            if (screenPt.y <= 0)
            {
                screenPt.y = 0;
            }
            DebugUtils.Log("           :pos2 x=" + screenPt.x
                    + " y=" + screenPt.y, DebugUtils.Hockey.SEND_NEVER);

            int bottomX = (int)screenPt.x;
            int bottomY = (int)screenPt.y;
            this.bottomRightX = w - bottomX;
            this.bottomRightY = bottomY;

            DebugUtils.Log("           :out x=" + bottomRightX
                    + " y=" + bottomRightY, DebugUtils.Hockey.SEND_NEVER);


            topLeftX = Mathf.CeilToInt(topLeftX * rateW);
            bottomRightX = Mathf.CeilToInt(bottomRightX * rateW);
            topLeftY = Mathf.CeilToInt(topLeftY * rateH);
            bottomRightY = Mathf.CeilToInt(bottomRightY * rateH);

            DebugUtils.Log(" out2 topLeft:x=" + topLeftX + " y=" + topLeftY, DebugUtils.Hockey.SEND_NEVER);
            DebugUtils.Log(" out2 bottomRight:x=" + bottomRightX + " y=" + bottomRightY, DebugUtils.Hockey.SEND_NEVER);

            DebugUtils.Log("--------------------------------------------------------", DebugUtils.Hockey.SEND_NEVER);
            // With isFirst the fields are only updated, and the result is always false. Otherwise
            // the result is true if any inset changed.
            if (isFirst)
            {
                return false;
            }

            if (oldTopLeftY != topLeftY ||
                oldTopLeftX != this.topLeftX ||
                oldBottomRightY != this.bottomRightY ||
                oldBottomRightX != this.bottomRightX)
            {
                return true;
            }
            else
            {
                return false;
            }
            
        }

        public bool Setup(string url, CloseCallback _closeCallback, ReceivedMessageCallback _receivedMessageCallback,
                          Camera _calcCamera, GameObject _LeftTop, GameObject _RightBottom, DialogBase baseDialog, bool fullWidth = false)
        {
            DebugUtils.Log("WebViewWindow:Setup", DebugUtils.Hockey.SEND_NEVER);
            
            spinnerDisp = false;

            this.baseUrl = url;
            this.closeCallback = _closeCallback;
            this.receivedMessageCallback = _receivedMessageCallback;
            this.waitCounter = 3;
            this.mode = Mode.Wait;

            calcCamera = _calcCamera;
            objLeftTop = _LeftTop;
            objRightBottom = _RightBottom;
            this.baseDialog = baseDialog;

            this.fullWidth = fullWidth;

            // Insets are applied right away. fullWidth keeps the left and right insets at zero.
            // The method always returns true.
            calcPosition(true);
            if (fullWidth)
            {
                _webView.insets = new UniWebViewEdgeInsets(topLeftY, 0, bottomRightY, 0);
            }
            else
            {
                _webView.insets = new UniWebViewEdgeInsets(topLeftY, topLeftX, bottomRightY, bottomRightX);
            }

            return true;
        }

        void Awake()
        {
            DebugUtils.Log("WebViewWindow:AWAKE", DebugUtils.Hockey.SEND_NEVER);
            mode = Mode.Nop;
        }

        void makeAccessURL()
        {
            string tmp = baseUrl.ToLower();
            if (tmp.FastStartsWith("http://") == false && tmp.FastStartsWith("https://") == false)
            {
                string fSlash = string.Empty;
                if (tmp[0] != '/')
                {
                    fSlash = "/";
                }
                accessUrl = "file:///android_asset" + fSlash + baseUrl;
            }
            else
            {
                accessUrl = baseUrl;
            }
        }

        void openWebView()
        {
            makeAccessURL();
            DebugUtils.Log("UniWeb LoadUrl:" + accessUrl, DebugUtils.Hockey.SEND_NEVER);
            // On platforms that are not Mac, iPhone or Android, nothing loads and the mode goes
            // straight to Show.
            if (isSupportWebView())
            {
                _webView.backButtonEnable = this.backButtonEnable;

                // Re-applies the insets that Update just recomputed with calcPosition(true).
                if (fullWidth)
                {
                    _webView.insets = new UniWebViewEdgeInsets(topLeftY, 0, bottomRightY, 0);
                }
                else
                {
                    _webView.insets = new UniWebViewEdgeInsets(topLeftY, topLeftX, bottomRightY, bottomRightX);
                }

                DebugUtils.Log("openWebView:Setup:webView", DebugUtils.Hockey.SEND_NEVER);
                // These handlers are removed either by the "close" message handler or by
                // RemoveAllListeners during teardown.
                _webView.OnReceivedMessage += OnReceivedMessage;
                _webView.OnLoadComplete += OnLoadComplete;
                _webView.OnWebViewShouldClose += OnWebViewShouldClose;
                _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
                _webView.OnReceivedKeyCode += OnReceivedKeyCode;

                this.currentRetryCount = 0;
                _webView.url = accessUrl;
                _webView.Load();
                spinnerDisp = true;
                SingletonMono<CommMarkPanel>.instance.SetDisp(true);
            }
            else
            {
                DebugUtils.Log("openWebView:Setup:No support", DebugUtils.Hockey.SEND_NEVER);
                mode = Mode.Show;
            }
        }

        /// <summary>
        /// Has an effect only in Show mode, so a request made while loading is ignored.
        /// </summary>
        public void pushClose()
        {
            DebugUtils.Log("UniWeb CloseWebView", DebugUtils.Hockey.SEND_NEVER);
            if (mode == Mode.Show)
            {
                mode = Mode.Close;
            }
        }

        public void pushClose(bool isForce)
        {
            DebugUtils.Log("UniWeb CloseWebView", DebugUtils.Hockey.SEND_NEVER);
            if (mode == Mode.Show || isForce)
            {
                mode = Mode.Close;
            }
        }

        void Update()
        {
			switch (mode) {
			case Mode.Nop:
				break;
			case Mode.Wait:
				{
					// Setup sets the counter to 3, so loading starts on the third Update (3→2,
					// 2→1, 1→0).
					waitCounter--;
					if (waitCounter <= 0)
					{
						waitCounter = 0;
						mode = Mode.Loading;
						calcPosition(true);
						openWebView ();
					}
					break;
				}
			case Mode.Loading:
				break;
			case Mode.Show: 
				{
					// Hides the view while an NGUI dialog is visible and shows it again once none
					// is, but only for windows with no base dialog.
					var ngui = SingletonMono<NGUIDialogManager>.instance;
					if (ngui != null && baseDialog == null)
                    {
                        if (isVisible && ngui.IsVisible())
                        {
                            Hide();
                        }
                        else if (isVisible == false && ngui.IsVisible() == false)
                        {
                            Show();
                        }
					}
					break;
				}
			case Mode.Close:
				// The callback runs first. Hide still reaches _webView because Destroy is delayed
				// to the end of the frame. Setting End keeps the teardown from running twice.
				sendCloseMessage ();
				Destroy (this.gameObject);
				Hide ();
				WebViewManager.instance.RemoveAllListeners ();
				this.SetShowSpinnerWhenLoading (false);
				WebViewManager.instance.LoadBlank ();
				mode = Mode.End;
				break;
			case Mode.End:
				break;
			}
        }

        /// <summary>
        /// True until the page has loaded or the platform is unsupported. Close and End count as
        /// not loading.
        /// </summary>
        public bool IsLoading()
        {
            switch (mode)
            {
                case Mode.Nop:
                case Mode.Wait:
                case Mode.Loading:
                    return true;
                default:
                    return false;
            }
        }

        private void sendCloseMessage()
        {
            if (closeCallback != null)
            {
                closeCallback();
            }
        }

        private void sendReceivedMessageCallback(UniWebViewMessage mes)
        {
            if (receivedMessageCallback != null)
            {
                receivedMessageCallback(mes);
        }
        }

        /// <summary>
        /// Tests for substrings of SystemInfo.operatingSystem; any other system gets no web view.
        /// </summary>
        private bool isSupportWebView()
        {
            if (SystemInfo.operatingSystem.Contains("Mac"))
            {
                return true;
            }
            else if (SystemInfo.operatingSystem.Contains("iPhone"))
            {
                return true;
            }
            else if (SystemInfo.operatingSystem.Contains("Android"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Called when the <see cref="UniWebView"/> finished loading.
        /// </summary>
        private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            // Every completion, success or failure, hides the spinner and switches to Show. Only
            // the retry path moves back to Loading.
            spinnerDisp = false;
            SingletonMono<CommMarkPanel>.instance.SetDisp(false);
            
            mode = Mode.Show;
            DebugUtils.Log("UniWeb OnLoadComplete SHOW:" + success, DebugUtils.Hockey.SEND_NEVER);
            if (success)
            {
                calcPosition(false);
                Show();
                webView.HideToolBar(false);
                // If back was pressed and the page that just loaded is blank, the window closes.
                if (isPressBack)
                {
                    if (WebViewManager.instance.IsBlank(_webView.currentUrl))
                    {
                        _webView.backButtonEnable = false;
                        Close();
                    }
                }
            }
            else
            {
                // A failure that left an error page reloads accessUrl while retries remain. Once
                // they run out, the mode stays Show. Any other failure loads the error page.
                if (WebViewManager.instance.IsError(_webView.currentUrl))
                {
                    if ((++currentRetryCount) < retryCount)
                    {
                        mode = Mode.Loading;
                        webView.Load(accessUrl);
                    }
                }
                else
                {
                    WebViewManager.instance.LoadErrorPage();
                }
            }
        }
        /// <summary>
        /// Called when the <see cref="UniWebView"/> receives a unity message from web content.
        /// </summary>
        private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            DebugUtils.Log("OnReceivedMessage:" + message.path, DebugUtils.Hockey.SEND_NEVER);
            sendReceivedMessageCallback(message);
            // A "close" message unsubscribes every handler and drops _webView, so later Show and
            // Hide calls skip the view. pushClose only acts when the mode is Show.
            if (string.Equals(message.path, "close"))
            {
                Hide();
                webView.OnReceivedMessage -= OnReceivedMessage;
                webView.OnLoadComplete -= OnLoadComplete;
                webView.OnWebViewShouldClose -= OnWebViewShouldClose;
                webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
                webView.OnReceivedKeyCode -= OnReceivedKeyCode;
                _webView = null;
                pushClose();
            }
        }

        /// <summary>
        /// Only a call with first set asks to close, using the same Show-only rule as pushClose.
        /// </summary>
        public void ShowAlertInWebview(float time, bool first)
        {
            if (first)
            {
                pushClose();
            }
        }

        private void OnEvalJavaScriptFinished(UniWebView webView, string result)
        {
        }

        void OnReceivedKeyCode(UniWebView webView, int keyCode)
        {
            // Key code 4 is Android's back key.
            if (keyCode == 4)
            {
                DebugUtils.Log("webview key code : " + keyCode, DebugUtils.Hockey.SEND_NEVER);
                DebugUtils.Log("current url : " + _webView.currentUrl, DebugUtils.Hockey.SEND_NEVER);
                DebugUtils.Log("start url : " + startUrl, DebugUtils.Hockey.SEND_NEVER);
                isPressBack = true;

                // At the start url or a blank page, back closes the window. Otherwise the flag
                // stays set, so OnLoadComplete can close the window if the back navigation lands
                // on a blank page.
                if (startUrl == _webView.currentUrl || WebViewManager.instance.IsBlank(_webView.currentUrl))
                {
                    _webView.backButtonEnable = false;
                    Close();
                    isPressBack = false;
                }
            }

        }


        /// <summary>
        /// Called when the <see cref="UniWebView"/> is about to close.
        /// </summary>
        private bool OnWebViewShouldClose(UniWebView webView)
        {
            // Acts only for the view this window holds. Clearing _webView first stops Hide and
            // Show from touching it during the close.
            if (webView == _webView)
            {
                _webView = null;
                pushClose();
                return true;
            }
            return false;
        }

        public void GoBack()
        {
            if (_webView != null)
            {
                _webView.GoBack();
            }
        }

        public void GoForward()
        {
            if (_webView != null)
            {
                _webView.GoForward();
            }
        }

        /// <summary>
        /// Clears instance so Create can build a new window, and hides the spinner if a load was
        /// interrupted.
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

        void Show()
        {
            // isVisible is recorded even when _webView is null.
            this.isVisible = true;

            if (_webView != null)
            {
                _webView.Show(false, UniWebViewTransitionEdge.None, 0.4f);
            }
        }

        void Hide()
        {
            this.isVisible = false;

            if (_webView != null)
            {
                _webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
            }
        }

        /// <summary>
        /// Resuming always shows the view. In Show mode with an NGUI dialog visible and no base
        /// dialog, the next Update hides it again.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
    }
}
