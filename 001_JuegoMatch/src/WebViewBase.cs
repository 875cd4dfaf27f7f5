/*
 * Shows a web page in a dialog built from one shared WebView prefab instance. CreateGameObject
 * instantiates the prefab under the given parent only when no instance exists. It then finds the
 * UniWebView at WebView/WebView, adding it and its load handler if missing, sets insets and the
 * URL, starts loading and activates the dialog. The page is shown once loading succeeds. The close
 * button wired in Awake destroys the instance and clears the static reference, so the next call
 * builds a new one.
 */
using UnityEngine;
using Torravan;

public class WebViewBase : MonoBehaviour
{
    private static GameObject webviewPrefab = null;
    private static UniWebView _webView;

    public static WebViewBase CreateGameObject(GameObject go, string _url)
    {
        if (webviewPrefab == null)
        {
            webviewPrefab = BundleResource.Load<GameObject>("Common/Dialog/WebView.prefab");
            webviewPrefab = GameObject.Instantiate(webviewPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            webviewPrefab.transform.parent = go.transform;
            webviewPrefab.transform.localScale = Vector3.one;
            webviewPrefab.transform.localPosition = Vector3.zero;
            // Adding WebViewBase to an active object runs Awake at once, and Awake reads the
            // static webviewPrefab to wire the close button, so the field has to be assigned
            // before this line.
            webviewPrefab.AddComponent<WebViewBase>();
        }

        Transform w = null;
        w = webviewPrefab.transform.FindChild("WebView/WebView");

        _webView = w.GetComponent<UniWebView>();
        // The load handler is subscribed only when the component is first added, so reusing the
        // same instance does not attach it twice.
        if (_webView == null)
        {
            _webView = w.gameObject.AddComponent<UniWebView>();
            _webView.OnLoadComplete += OnLoadComplete;
        }
       _webView.insets = new UniWebViewEdgeInsets(80, 29, 100, 29);
       _webView.url = _url;
        _webView.Load();

        webviewPrefab.SetActive(true);

        return webviewPrefab.GetComponent<WebViewBase>();
    }

    public static void start()
    {
        
    }

    void Awake()
    {
        CreateButton();
    }

    void Update()
    {
    }

    private void CreateButton()
    {
        Transform button = webviewPrefab.transform.FindChild("WebView/Button/ButtonCenter");
        var buttonInstance = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(button.gameObject, OnClickClose);
    }

    private void OnClickClose(object param)
    {
        Close();
    }

    private static void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        // On failure the view stays hidden and only the error message is logged.
        if (success)
        {
            // ページの読み込み完了したのでWebView表示
            webView.Show();
        }
        else
        {
            Debug.Log("Something wrong in webview loading: " + errorMessage);
        }
    }

    private void Close()
    {
        webviewPrefab.SetActive(false);
        DestroyObject(webviewPrefab);
        webviewPrefab = null;
    }
}
