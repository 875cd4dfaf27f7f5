// Stand-in for the UniWebView plugin (a device web view) and its demo script UniWebDemo. Compiled
// into the game assembly, not into Plugins: it uses the game's UniWebViewEdgeInsets / UniWebViewMessage
// / UniWebViewTransitionEdge. The view keeps its url, insets and history; a load completes on the next
// frame and fires OnLoadComplete (success); Show/Hide/toolbar show nothing, as nothing is drawn here.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

	public string url;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool backButtonEnable = true;

	readonly List<string> history = new List<string>();
	int current = -1;
	string loading;

	public string currentUrl { get { return current >= 0 ? history[current] : null; } }

	public void Load() { Load(url); }

	public void Load(string aUrl)
	{
		loading = aUrl;
	}

	void Update()
	{
		if (loading == null) return;
		history.RemoveRange(current + 1, history.Count - current - 1);
		history.Add(loading);
		current++;
		loading = null;
		Loaded();
	}

	void Loaded()
	{
		if (OnLoadComplete != null) OnLoadComplete(this, true, null);
	}

	public void GoBack()
	{
		if (current <= 0) return;
		current--;
		Loaded();
	}

	public void GoForward()
	{
		if (current >= history.Count - 1) return;
		current++;
		Loaded();
	}

	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		if (finishAction != null) finishAction();
	}

	public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		if (finishAction != null) finishAction();
	}

	public void ShowToolBar(bool animate) { }
	public void HideToolBar(bool animate) { }
	public void SetShowSpinnerWhenLoading(bool show) { }

	public void CleanCache()
	{
	}

	public void RemoveAllListeners()
	{
		OnLoadComplete = null;
		OnReceivedMessage = null;
		OnEvalJavaScriptFinished = null;
		OnWebViewShouldClose = null;
		OnReceivedKeyCode = null;
	}
}

public class UniWebDemo : MonoBehaviour
{
	public void ShowAlertInWebview(float time, bool first)
	{
		if (first) Debug.Log("UniWebDemo alert: " + time);
	}
}
