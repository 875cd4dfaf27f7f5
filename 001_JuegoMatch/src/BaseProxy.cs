/*
 * Abstract base for singleton proxies that send HTTP requests through an HttpSendRequest kept on a
 * child object and pass the replies to callbacks that callers register. Derived classes create
 * httpSendRequest and route its success and failure to these handlers or to their own. The proxy
 * holds one completion callback and one failure callback, shared by every request it sends, so a
 * caller sets them before sending. OnHttpSuccessClearCallback delivers a result once, while
 * DefaultOnHttpSuccess keeps the callback for later replies.
 */
using UnityEngine;
using FOX3api;
using Torravan;

public abstract class BaseProxy<T> : SingletonMono<T> where T : Component
{
	public delegate void RequestCompleted(HttpCommand command, object result);
	public delegate void RequestCompleted<S>(HttpCommand command, S result);
	public delegate void RequestFailed(HttpCommand command, HttpResponseError err);

	abstract protected void ResetProxy();
	abstract protected void DestroyProxy();
	protected BaseProxy() { }

	/// <summary>
	/// 前のユーザ情報・・・ユーザ切り替えした時に使用
	/// </summary>
	private FoxUser _previousFoxUser;
	public FoxUser PreviousFoxUser
	{
		get
		{
			return this._previousFoxUser;
		}
		set
		{
		    this._previousFoxUser = value;
		}
	}

	/// <summary>
	/// Looks for a child named "HttpSendRequest" and creates it under this object only when it is
	/// missing, so repeated calls reuse one child instead of adding more.
	/// </summary>
	protected GameObject getHttpGameObject()
	{
		Transform trans = this.gameObject.transform.FindChild("HttpSendRequest");
		if (trans == null) {
			GameObject go = new GameObject("HttpSendRequest");
			go.transform.parent = this.gameObject.transform;
			return go;
		}
		return trans.gameObject;
	}

	/// <summary>
	/// Created by the derived class; its lastCommand is read in the handlers to tag which command a
	/// reply or error belongs to.
	/// </summary>
	protected HttpSendRequest httpSendRequest;
	protected RequestCompleted completedCallback = null;
	protected HttpSendRequest.FailedCallback failedCallback = null;

	public void SetFailedCallback(HttpSendRequest.FailedCallback callback)
	{
		this.failedCallback = callback;
	}

	public void SetCompleteCallback(RequestCompleted callback)
	{
		this.completedCallback = callback;
	}

	public void ClearCallback()
	{
		this.completedCallback = null;
		this.failedCallback = null;
	}

	/// <summary>
	/// Drops the completion callback and fires it once, so a later response does not reach a
	/// caller that already got its result.
	/// </summary>
	protected void OnHttpSuccessClearCallback(object obj)
	{
		string logPreix = this.GetLogPrefix("OnHttpSuccess");
		DebugUtils.Log(logPreix);
		if (this.completedCallback != null) {
			RequestCompleted callback = this.completedCallback;
			this.completedCallback = null;
			callback(this.httpSendRequest.lastCommand, obj);
		}
	}

	/// <summary>
	/// Leaves completedCallback set, so the same callback also fires for every later success until
	/// ClearCallback or a new SetCompleteCallback.
	/// </summary>
	protected void DefaultOnHttpSuccess(object obj)
	{
		string logPreix = this.GetLogPrefix("OnHttpSuccess");
		DebugUtils.Log(logPreix);
		if (this.completedCallback != null) {
			this.completedCallback(this.httpSendRequest.lastCommand, obj);
		}
	}
	
	/// <summary>
	/// failedCallback is not cleared here, so it stays registered for later failures.
	/// </summary>
	protected void DefaultOnHttpFailed(HttpResponseError error)
	{
		string logPreix = this.GetLogPrefix("OnHttpFailed ") + httpSendRequest.lastCommand;
		DebugUtils.LogWarning(logPreix);
		if (this.failedCallback != null) {
			this.failedCallback(error);
		}
	}

	private string GetLogPrefix(string desc)
	{
		string logPrefix = null;
		logPrefix = desc;
		return logPrefix;
	}
}
