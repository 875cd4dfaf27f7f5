/*
 * Abstract base for sequences that drive HTTP requests and report their state through read-only
 * flags and sizes. The constructor creates one request object, plus a list of httpNum more when
 * httpNum exceeds 1. Every one of these requests calls back into the virtual OnHttpSuccess and
 * OnHttpFailed, whose base versions only log an error.
 */
using System.Collections.Generic;
using Torravan;
using UnityEngine;
using FOX3api;

public abstract class SequenceBase
{
	protected HttpSendRequest httpSendRequest;
	protected List<HttpSendRequest> httpSendRequestList;

	public abstract void Update();

	public SequenceBase(GameObject gameObject, int httpNum = 1)
	{
		// With httpNum of 1 or less, httpSendRequestList stays null, so code using it must check
		// for null as SetPeekFailedCallback does.
		if (httpNum > 1)
		{
			var options = new HttpSendRequest.Options (3);
			this.httpSendRequestList = new List<HttpSendRequest>() ;
			for (int i = 0; i < httpNum; ++i)
			{
				this.httpSendRequestList.Add(HttpSendRequest.Create(gameObject, OnHttpSuccess, OnHttpFailed, options)) ;
			}
		}
		
		this.httpSendRequest = HttpSendRequest.Create(gameObject, OnHttpSuccess, OnHttpFailed, new HttpSendRequest.Options (1));
	}


	public bool isReady			{ get; protected set; }
	public bool isFinish		{ get; protected set; }
	public bool isSuccess		{ get; protected set; }
	public bool isError			{ get; protected set; }
	public string errorMessage	{ get; protected set; }

	public string message		{ get; protected set; }
	public int downloadingSize	{ get; protected set; }
	public int downloadedSize	{ get; protected set; }
	public int totalSize		{ get; protected set; }


	public virtual void OnHttpSuccess (object param)
	{
		Torravan.DebugUtils.LogError("need to implement override function!");
	}

	public virtual void OnHttpFailed (HttpResponseError err)
	{
		Torravan.DebugUtils.LogError("need to implement override function!");
	}


	protected void DefaultOnHttpFailed (HttpResponseError err)
	{
		// Errors marked IGNORE leave the state unchanged. Any other error is logged, its message
		// is kept and isError is set.
		if (err.handling == HttpResponseError.Handling.IGNORE) 
		{
			return;
		}

		err.Log ();
		this.errorMessage = err.message;
		this.isError = true;
	}


	public void SetPeekFailedCallback (HttpSendRequest.PeekFailedCallback peekFailedCallback)
	{
		this.httpSendRequest.SetPeekFailedCallback (peekFailedCallback);
		if (this.httpSendRequestList != null)
		{
			for (int i = 0, length = this.httpSendRequestList.Count; i < length; ++i)
			{
				this.httpSendRequestList [i].SetPeekFailedCallback (peekFailedCallback);
			}
		}
	}
}
