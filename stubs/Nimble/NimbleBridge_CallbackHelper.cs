// Stand-in for the Nimble SDK's callback helper (part of the native device SDK's Unity bridge): the
// "NimbleCallbackHelper" root object on which the SDK hands its results back to the game on the main
// thread, one frame after the call, as the native SDK does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NimbleBridge_CallbackHelper : MonoBehaviour
{
	static NimbleBridge_CallbackHelper instance;
	readonly Queue<Action> pending = new Queue<Action>();

	public static NimbleBridge_CallbackHelper Get()
	{
		if (instance == null)
		{
			var go = new GameObject("NimbleCallbackHelper");
			instance = go.AddComponent<NimbleBridge_CallbackHelper>();
		}
		return instance;
	}

	internal static void Post(Action callback)
	{
		Get().pending.Enqueue(callback);
	}

	void Update()
	{
		for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
	}

	// Nothing native to free here.
	public void NotifyCallbackComplete(IntPtr id)
	{
	}
}
