/*
 * Handles sharing to social services through browser URLs, push notification registration through
 * the native bridge, a rate-my-app prompt gated on player level and app version, and server
 * requests for invites and serial codes. Start must run first, because it creates the HTTP sender
 * that AcceptUserInvite and SetSerialCode use and wires OnHttpSuccess as its success handler.
 * Successful replies reach the single listener set by SetEventCallback. The rating logic keeps its
 * state in PlayerPrefs (last checked level, last prompted version) and in instance fields.
 * CheckRateMyApp lazily calls InitializeUniRate and retries itself one second later.
 */
using UnityEngine;
using Torravan;
using System;
using System.Collections.Generic;

public class SocialProxy : BaseProxy<SocialProxy>
{
	const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
	const string FACEBOOK_URL = "http://www.facebook.com/dialog/share";
	const string RATE_CHECKED_LEVEL = "RateCheckedLevel";
	const string RATE_CHECKED_VERSION = "RateCheckedVersion";
	
	const bool sandbox = false;

	/// <summary>
	/// Single listener: a later SetEventCallback replaces the earlier one, and it is only called
	/// for accept_user_invite and serial_code_claim successes.
	/// </summary>
	private BaseProxy<SocialProxy>.RequestCompleted requestCallback;
	private bool isInitializedUniRate = false;
	/// <summary>
	/// Highest player level already evaluated for a rating prompt, loaded from PlayerPrefs by
	/// InitializeUniRate.
	/// </summary>
	private int checkedUserLevel = 0;
	private List<int> ratingRequestLevel;
	/// <summary>
	/// Makes the target-version check in CheckRateMyApp run only on its first pass per instance.
	/// </summary>
	private	bool isCheckedRating;
		
	public struct FaceBookParam
	{
		public string href;
		public string quote;
		public string redirect;
	}
	
	public enum ShareService
	{
		Facebook,
		Twitter,
		LINE
	}

	static void Log(string str)
	{
	}
	void Start ()
	{
		// 初期化
		Log("SocialProxy::InitProxy");
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, DefaultOnHttpFailed);
	}
	
	protected override  void ResetProxy ()
	{
		// データの消去
	}
	
	protected override  void DestroyProxy ()
	{
		// 終了処理
	}
		
	public void RegisterPushTNG()
	{
		// Opting out still starts the bridge, in disabled mode with the OPT_OUT reason and the
		// same callbacks, instead of skipping registration.
		if(GameOptions.AllowPushNotifications)
		{
			NimbleBridge_PushTNG.GetComponent().Start(NimbleInformationProxy.synergyId, 0.0, false, OnRegistrationSuccess, OnConnectionError, OnTrackingSuccessDelegate, OnGetInAppSuccessDelegate);
		}
		else
		{
			NimbleBridge_PushTNG.GetComponent().StartDisabled(NimbleInformationProxy.synergyId, 0.0, NimbleBridge_PushTNG.DisabledReason.OPT_OUT, false, OnRegistrationSuccess, OnConnectionError, OnTrackingSuccessDelegate, OnGetInAppSuccessDelegate);
		}
	}
	
	/// <summary>
	/// Native code calls these static methods back, and on AOT platforms the attribute is needed to
	/// marshal a static method as a native callback.
	/// </summary>
	[AOT.MonoPInvokeCallback(typeof(NimbleBridge_PushTNG.OnRegistrationSuccessDelegate))]
	public static void OnRegistrationSuccess(int statusCode, string registrationToken)
	{
		Log("SocialProxy::Unity Registration Callback: " + statusCode + " " + registrationToken);
	}
	
	[AOT.MonoPInvokeCallback(typeof(NimbleBridge_PushTNG.OnConnectionErrorDelegate))]
	public static void OnConnectionError(int statusCode, string errorMessage)
	{
		Log("SocialProxy::Unity Connection Error Callback: " + statusCode + " " + errorMessage);
	}
	
	[AOT.MonoPInvokeCallback(typeof(NimbleBridge_PushTNG.OnTrackingSuccessDelegate))]
	public static void OnTrackingSuccessDelegate(int statusCode, string trackingData)
	{
		Log("SocialProxy::Unity Tracking Success Callback: " + statusCode + " " + trackingData);
	}
	
	[AOT.MonoPInvokeCallback(typeof(NimbleBridge_PushTNG.OnGetInAppSuccessDelegate))]
	public static void OnGetInAppSuccessDelegate(int statusCode, string inAppNotificationData)
	{
		Log("SocialProxy::Unity Get In App Notifications Success Callback: " + statusCode + " " + inAppNotificationData);
	}
	
	// リスナ登録
	public void SetEventCallback(RequestCompleted callback)
	{
		this.requestCallback = callback;
	}
		
	public void InitializeUniRate()
	{
		// The flag is set before anything else, so the delayed retry in CheckRateMyApp does not
		// initialize a second time.
		isInitializedUniRate = true;
		
		var controller = (GameObject)UnityEngine.Object.Instantiate(BundleResource.Load<GameObject>("Prefabs/UniRateManager.prefab"));
		controller.transform.parent = Resident.instance.transform;

		UniRate.Instance.messageTitle = LocalizationProxy.instance.GetKey("Home.Rating.Title");
		UniRate.Instance.message = LocalizationProxy.instance.GetKey("Home.Rating.Message", NimbleBridge_ApplicationEnvironment.GetComponent().GetApplicationName());
		UniRate.Instance.cancelButtonLabel = LocalizationProxy.instance.GetKey("Home.Rating.Never");
		UniRate.Instance.remindButtonLabel = LocalizationProxy.instance.GetKey("Home.Rating.Remind");
		UniRate.Instance.rateButtonLabel = LocalizationProxy.instance.GetKey("Home.Rating.Rate");
		
		// チェック済みのレベル
		checkedUserLevel = PlayerPrefs.GetInt(RATE_CHECKED_LEVEL);
		
		// チェック対象のレベル
		ratingRequestLevel = new List<int>();
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		// Empty entries are dropped and unparsable ones skipped, e.g. "10,20,abc,,30" gives [10,
		// 20, 30].
		var levels = database.ConfigGame.configClientParams.triggerRateMyAppLvlCSV.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
		foreach (var levelStr in levels)
		{
			int level;
			if(int.TryParse(levelStr, out level))
			{
				ratingRequestLevel.Add(level);
			}
		}
	}
	
	public void CheckRateMyApp()
	{
		HomeProxy hp = SingletonMono<HomeProxy>.instance;
		// No rating check happens at all unless HomeProxy reports bInformationWebView.
		if(!hp.bInformationWebView)
			return;
		
		if(!isInitializedUniRate)
		{
			InitializeUniRate();
			// Invoke looks the method up by name, so renaming CheckRateMyApp breaks this retry;
			// the retry then finds the flag set and runs the real check.
			Invoke("CheckRateMyApp", 1.0f);
			return;
		}
		
		bool isCheck = false;
		bool isSave = false;
		// Example: saved level 10, current level 25, thresholds [10, 20, 30]; 10 is not above 10,
		// but 20 is and is reached, so a prompt is due. Level 25 is then stored, so each threshold
		// can trigger only once, and jumping past several thresholds in one step yields a single
		// prompt.
		if(checkedUserLevel < SingletonMono<GameWork>.instance.FoxUser.level)
		{
			for(int i=0 ; i < ratingRequestLevel.Count ; i++)
			{
				if(checkedUserLevel < ratingRequestLevel[i] &&
					SingletonMono<GameWork>.instance.FoxUser.level >= ratingRequestLevel[i])
				{
					isCheck = true;
					break;
				}
			}
			
			// チェック済みのレベルは記憶する
			checkedUserLevel = SingletonMono<GameWork>.instance.FoxUser.level;
			PlayerPrefs.SetInt(RATE_CHECKED_LEVEL, checkedUserLevel);
			
			isSave = true;
		}
		
		// On the first pass only, a matching rateMyAppTargetVersion forces a check regardless of
		// level.
		if(isCheckedRating == false)
		{
			isCheckedRating = true;
			
			ServerMasterDatabase database = ServerMasterData.GetDatabase();
			var configClientParams = database.ConfigGame.configClientParams;
			
			if(configClientParams.rateMyAppTargetVersion == "1.7.1")
			{
			isCheck = true;
			}
		}
        
		if(isCheck)
		{
            var version = NimbleBridge_ApplicationEnvironment.GetComponent().GetApplicationVersion();
            // The prompt is shown at most once per app version: the stored version must differ
            // from the running one, which includes the case where nothing was stored yet.
            if(PlayerPrefs.GetString(RATE_CHECKED_VERSION) != version)
            {
                UniRate.Instance.LogEvent(true);
                
                PlayerPrefs.SetString(RATE_CHECKED_VERSION, version);
                
                isSave = true;
            }
		}
		
		// PlayerPrefs is flushed only when one of its values changed in this call.
		if(isSave)
		{
			PlayerPrefs.Save();
		}
	}
	
	private void ShareToFacebook(FaceBookParam param)
	{
		// Only the three caller-supplied values are escaped; the base URL and app id are
		// concatenated as they are.
		string url = FACEBOOK_URL
					+ "?app_id=" + FACEBOOK_APP_ID
					+ "&href=" + WWW.EscapeURL(param.href)
					+ "&quote=" + WWW.EscapeURL(param.quote)
					+ "&redirect_uri=" + WWW.EscapeURL(param.redirect);

		Application.OpenURL (url);
	}
	 
	/// <summary>
	/// 各サービスへシェアを行う
	/// </summary>
	/// <param name="service">シェアするサービス</param>
	public void ShareTo(ShareService service)
	{
		// Each case localizes its own template and expands it through MessageVariable.Convert
		// before opening an external URL; other enum values do nothing.
		switch (service) {
		case ShareService.Facebook:
			string quote_facebook = MessageVariable.Convert(LocalizationProxy.instance.GetKey("Home.OtherMenu.InvitationCode.Template"));

			FaceBookParam param;
			param.href = HttpSendRequest.GetStoreURL();
			param.quote = quote_facebook;
			param.redirect = "http://www.facebook.com/";
			ShareToFacebook(param);
			break;
		case ShareService.Twitter:
			string text = MessageVariable.Convert(LocalizationProxy.instance.GetKey("Home.OtherMenu.InvitationCode.Template_Twitter"));
			Application.OpenURL ("http://twitter.com/intent/tweet"+"?text="+WWW.EscapeURL(text));
			break;
			
		case ShareService.LINE:
			string quote_line = MessageVariable.Convert(LocalizationProxy.instance.GetKey("Home.OtherMenu.InvitationCode.Template_Line"));
			Application.OpenURL ("http://line.me/R/msg/text/?"+Uri.EscapeUriString(quote_line));
			break;
		}
	}
	 
	public void AcceptUserInvite(string inviteeId)
	{
		FOX3api.AcceptUserInviteInDto param = new FOX3api.AcceptUserInviteInDto();
		param.otherUserId = inviteeId;
		// No per-call handler is passed; the reply comes back through OnHttpSuccess and then
		// requestCallback.
		httpSendRequest.Send<FOX3api.AcceptUserInviteOutDto>(HttpCommand.accept_user_invite, param, null);
	}

    public void SetSerialCode(int eventId, string code)
    {
        FOX3api.SerialCodeClaimInDto param = new FOX3api.SerialCodeClaimInDto();
        param.code = code;
        param.eventId = eventId;
        httpSendRequest.Send<FOX3api.SerialCodeClaimOutDto>(HttpCommand.serial_code_claim, param, null);
    }
    
    private string escape(string str)
    {
        return WWW.EscapeURL(str).Replace("+", "%20");
    }
    
    /// <summary>
    /// Relies on AndroidJavaObject and the Unity player activity, so it only works in an Android
    /// player.
    /// </summary>
    public void SendMail(string address, string subject, string body)
    {
		//to, subject, bodyを指定してメールアプリを起動する
		var intent = new AndroidJavaObject("android.content.Intent");
		intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
		intent.Call<AndroidJavaObject>("setType", "message/rfc822");
		// The EMAIL extra takes a string array, so the single address is wrapped in one.
		intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.EMAIL", new string[]{address});
		//件名
		intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.SUBJECT", subject);
		//本文
		intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", body);
		intent.Call<AndroidJavaObject>("addFlags", 0x10000000);
        
        //メール送信アプリを起動する
        var cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var act = cls.GetStatic<AndroidJavaObject>("currentActivity");
        act.Call("startActivity", intent);
        
        intent.Dispose();
        act.Dispose();
    }
	
	private void OnHttpSuccess(object param)
	{
		DebugUtils.Log("SocialProxy:OnHttpSuccess:" + httpSendRequest.lastCommand, DebugUtils.Hockey.SEND_NEVER);
		
		// lastCommand is the command of the most recent send; replies for other commands are
		// logged and then ignored.
		switch (httpSendRequest.lastCommand) 
		{
			case HttpCommand.accept_user_invite:
            case HttpCommand.serial_code_claim:
				InvokeRequestCallback(httpSendRequest.lastCommand, param);
				break;
		}
	}
	
	private void InvokeRequestCallback(HttpCommand command, object param)
	{
		if( this.requestCallback != null)
		{
			requestCallback(command, param);
		}
	}
}
