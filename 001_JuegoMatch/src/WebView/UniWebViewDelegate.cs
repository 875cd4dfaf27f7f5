namespace WebView
{
	/// <summary>
	/// The webview closed callback.
	/// It will be called when a webview closed by user. It can be from native close button, from an 'webview://do?action=close' message, or from UniWebView.Hide method.
	/// </summary>
	public delegate void CloseCallback();

	/// <summary>
	/// Message receiving call back.
	/// It will be called when webview receive a message call in 'webview://do?xxx' format. Check the UniWebView manual for details.
	/// </summary>
	public delegate void ReceivedMessageCallback(UniWebViewMessage mes);
}
