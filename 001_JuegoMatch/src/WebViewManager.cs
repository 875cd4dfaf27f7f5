/*
 * Owns one UniWebView on a child object of the given parent and picks which local page it shows.
 * Create adds the component and runs Init, which builds the child, loads the blank page and clears
 * the view's cache. The other methods load or recognize the blank page and the language-specific
 * error pages.
 */
using UnityEngine;
using Torravan;

public class WebViewManager : SingletonMono<WebViewManager> {
	public UniWebView webView;

	public static WebViewManager Create(GameObject parent)
	{
		var wvManager = parent.AddComponent<WebViewManager>();
		wvManager.Init(parent);
		return wvManager;
	}

	// Use this for initialization
	private void Init(GameObject parent) {
		// The new object is parented under the given object, so it follows that object's lifetime
		// in the hierarchy.
		GameObject webViewObj = new GameObject("UniWebView ");
		webViewObj.transform.SetParent(parent.transform);
		webView = webViewObj.AddComponent<UniWebView>();

		LoadBlank();

		// すぐには呼ばないが普通のブラウザと違いメモリ管理が違う為、確実にメモリ管理で使わないメモリは削除しておく
		webView.CleanCache();
	}

	private string GetBlankUrl() {
		string url = "file:///android_asset/black.html";
		return url;
	}

	public string GetErrorUrl() {
		string basePath = string.Empty;
		basePath = "file:///android_asset";
		string fileDir = basePath + "/ErrorPage";
		// Japanese picks 404jp.html, and every other language falls back to 404en.html.
		if (LocalizationProxy.instance.CurrentLanguage == FoxLocalization.Language.jpn)
		{
			fileDir += "/404jp.html";
		}
		else
		{
			fileDir += "/404en.html";
		}
		return fileDir;
	}

	public bool IsBlank(string url) {
		return GetBlankUrl() == url;
	}

	public bool IsError(string url) {
		// Uses a substring match, so a URL with extra text after the error page path still counts.
		// Only the current language's page is checked.
		return url.Contains(GetErrorUrl());
	}

	public void LoadBlank() {
		webView.Load(GetBlankUrl());
	}

	public void LoadErrorPage() {
		webView.Load(GetErrorUrl());
	}

	public void RemoveAllListeners()
	{
		webView.RemoveAllListeners();
	}

	// Update is called once per frame
	private void Update() {

	}
}
