/*
 * Forwards the user id, events and purchases to two analytics SDKs. Start adds the Metaps prefab
 * under this object, initialises MAT and measures a session. OnApplicationPause measures another
 * session each time the app resumes.
 */
using UnityEngine;
using System;
using MATSDK;
using Torravan;

/// <summary>解析クラス.</summary>
public class AnalyticsProxy : BaseProxy<AnalyticsProxy>
{
	public void SetUserId(string clientId)
	{
		MetapsAnalyticsScript.SetUserProfile("ORIGINAL_ID", clientId);
		MATBinding.SetUserId(clientId);
	}

	public void TrackEvent(string category, string name)
	{
		MetapsAnalyticsScript.TrackEvent(category, name);
		// MAT gets a single event name made of the category and name joined by a space.
		MATBinding.MeasureEvent(category + " " + name);
	}

	public void TrackPurchases(string productId, double price, string currency)
	{
		MetapsAnalyticsScript.TrackPurchase(productId, price, currency);
	}

	/// <summary>開始処理.</summary>
	private void Start()
    {
		GameObject prefab = BundleResource.Load<GameObject>("Prefabs/MetapsAnalytics.prefab");
		GameObject obj = UnityEngine.Object.Instantiate(prefab);
		obj.transform.parent = this.gameObject.transform;
		MATBinding.Init("YOUR_MAT_ADVERTISER_ID", "YOUR_MAT_CONVERSION_KEY");
		MATBinding.MeasureSession();
	}

	private void OnApplicationPause(Boolean pauseStatus)
	{
		// Unity passes false when the app comes back from the background, so each resume counts as
		// a new session.
		if (pauseStatus == false)
		{
			MATBinding.MeasureSession();
		}
	}

	protected override void DestroyProxy()
    {
    }

    protected override void ResetProxy()
    {
    }
}
