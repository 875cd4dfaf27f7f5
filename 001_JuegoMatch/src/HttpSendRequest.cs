/*
 * Runs one game API request at a time per component. Send or Get builds the URL and form,
 * SendInner performs the call or replays a dummy response, and the HttpClient callbacks route the
 * result to OnSuccess or OnError. isFinish guards against re-entry: it is cleared when a request
 * starts and set again when success, a final error or a closed dialog ends the request. A
 * successful response is inspected by reflection for client version, master data version, user and
 * server time fields, and these update shared static and singleton state before the caller's
 * callback runs. Each error is normalized and optionally replaced by a peek callback, then either
 * passed straight to the failure callback or shown as a dialog whose Handling decides between
 * retry, redirect or finishing.
 */
using System;
using System.Reflection;
using System.Text;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using FOX3api;
using Torravan;

public class HttpSendRequest : MonoBehaviour
{
	// バージョン不一致チェック用の定数
	private const string API_VERSION = "6";

	/// <summary>
	/// A transport failure with an empty body is retried up to RETRY times, each after RETRY_DELAY
	/// seconds, so with 3 a request is attempted at most four times before the failure is reported.
	/// </summary>
	private const float RETRY_DELAY = 1;
	private const         int RETRY = 3;

	public const string ERRTYPE_MAINTENANCE    = "MAINTENANCE";

	public const string API_VERSION_INVALID = "API_VERSION_INVALID";

	/// <summary>
	/// A 503 is parsed as a maintenance error even when its body is empty, because
	/// DeserializeJsonError falls back to a default maintenance error.
	/// </summary>
	private const int HTTP_SERVICE_UNAVAILABLE = 503;	// メンテ

	/// <summary>
	/// Holds the last positive serverTime seen in any response; OnSuccess derives boot_time from
	/// the same value.
	/// </summary>
	public static long serverTime;
	private static int[] myClientVersion = null;

	/// <summary>
	/// When set, its button is disabled while a request that does not ignore errors is in flight,
	/// and OnErrorFinish enables it again.
	/// </summary>
	static public GameObject DisableButtonObject = null;

	/// <summary>
	/// Holds -1 for the Get overloads, which send no command.
	/// </summary>
	protected int iLastCommand;
	private HttpClient httpClient;
	private object response;
	private SuccessCallback successCallback;
	private FailedCallback failedCallback;
	private PeekFailedCallback peekFailedCallback;
	/// <summary>
	/// Copied from the error shown in the dialog; OnClickDialogOk and OnDialogClosed branch on it
	/// once the user responds.
	/// </summary>
	private HttpResponseError.Handling errorHandling;
	private HttpResponseError lastError;

	/// <summary>
	/// In dummy mode SendInner skips the network and resolves from dummyResponse (a JSON string)
	/// or, when that is null, from the preset response object; the flag is cleared when the request
	/// finishes.
	/// </summary>
	private bool isDummy;
	private string dummyResponse;

	private string url;
	private DialogBase dialog;

	private WWWForm form;

	private int retry;
	private Exception exception;

	static private bool myClientVersionParsed = false;
	/// <summary>
	/// Shared instances used for client-side failures; their text is read from localization keys
	/// when the message or details are first accessed.
	/// </summary>
	static private HttpResponseError httpResponseErrorTimeout    = new HttpResponseErrorInternal( "TIMEOUT", "Http.Error.Timeout.Message", "Http.Error.Timeout.Message", HttpResponseError.Handling.RETRY_DIALOG );
	static private HttpResponseError httpResponseErrorDisabled   = new HttpResponseErrorInternal( "NETWORK_DISABLED", "Http.Error.Disabled.Message", "Http.Error.Disabled.Message", HttpResponseError.Handling.RETRY_DIALOG );
	static private HttpResponseError httpResponseErrorServer     = new HttpResponseErrorInternal( "SERVER_ERROR", "Http.Error.Server.Message", "Http.Error.Server.Message", HttpResponseError.Handling.REDIRECT_TO_HOME_SCREEN );
	static private HttpResponseError httpResponseErrorJsonParse  = new HttpResponseErrorInternal( "JSON_PARSE_ERROR", "Http.Error.JsonParse.Message", "Http.Error.JsonParse.Message", HttpResponseError.Handling.RETRY_DIALOG );
	static private HttpResponseError httpResponseErrorNoData     = new HttpResponseErrorInternal( "JSON_PARSE_ERROR", "Http.Error.NoData.Message", "Http.Error.NoData.Message", HttpResponseError.Handling.RETRY_DIALOG );
	static private HttpResponseError httpResponseErrorInvalidVersion = new HttpResponseErrorInternal( API_VERSION_INVALID, "Http.Error.InvalidVersion.Message", "Http.Error.InvalidVersion.Message", HttpResponseError.Handling.REDIRECT_TO_STORE );
	/// <summary>
	/// Server time in Unix milliseconds at the moment realtimeSinceStartup was zero; a value of 0
	/// means no server time has arrived yet.
	/// </summary>
	protected static long boot_time = 0;
	private static DateTime _unixTime = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	public static DateTime unixTime {
		get { return _unixTime; }
	}
	/// <summary>
	/// Stored as int so that the Get overloads can put -1 there.
	/// </summary>
	public HttpCommand lastCommand
	{
		get { return (HttpCommand) iLastCommand; }
		set { iLastCommand = (int) value; }
	}
	public bool isFinish { get; private set; }
	public bool isSuccess { get; private set; }
	public float progress {get { return httpClient.progress; } }
	private Options options {
		get;
		set;
	}
	private string etag {
		get;
		set;
	}
	public static System.Action<HttpCommand> OnGlobalRequestCreated = null;
	public static System.Action<HttpCommand> OnGlobalRequestFinished = null;
	
	/// <summary>
	/// Resolves message and details from localization keys on demand and resolves them again after
	/// the current language changes.
	/// </summary>
	public class HttpResponseErrorInternal : HttpResponseError
	{
		private FoxLocalization.Language currentLanguage;
		private string key_message;
		private string key_details;
		private string _message;
		private string _details;

		public HttpResponseErrorInternal( string type, string key_message, string key_details, Handling handling )
			: base( type, null, null, handling )
		{
			this.key_message = key_message;
			this.key_details = key_details;
		}

		/// <summary>
		/// The lookup is skipped only when a non-empty message is cached and the language is
		/// unchanged; otherwise both strings are reloaded, which also overwrites any value written
		/// through a setter.
		/// </summary>
		private void Validator()
		{
			if ( !string.IsNullOrEmpty( _message ) && currentLanguage == SingletonMono<LocalizationProxy>.instance.CurrentLanguage )
			{
				return;
			}

			this.currentLanguage = SingletonMono<LocalizationProxy>.instance.CurrentLanguage;
			this._message = SingletonMono<LocalizationProxy>.instance.GetKey( key_message );
			this._details = SingletonMono<LocalizationProxy>.instance.GetKey( key_details );
		}

		override public string message
		{
			get
			{
				Validator();
				return _message;
			}

			set
			{
				_message = value;
			}
		}
		override public string details
		{
			get
			{
				Validator();
				return _details;
			}

			set
			{
				_details = value;
			}
		}
	}

	/// <summary>
	/// Built from a bit mask. For example, new Options(HIDE_SPINNER | IGNORE_ERROR), which is flags
	/// 3, gives showSpinner false, ignoreError true and isDebugApi false, while flags 0 shows the
	/// spinner and handles errors with dialogs.
	/// </summary>
	public class Options
	{
		public const int HIDE_SPINNER	= 0x0001;	// スピナーを表示しない
		public const int IGNORE_ERROR	= 0x0002;	// エラー処理しない
		public const int IS_DEBUG_API	= 0x0004;	// デバッグAPI

		public bool showSpinner;
		public bool ignoreError;
		public bool isDebugApi;

		public Options(int flags=0)
		{
			if ( 0 != (flags & HIDE_SPINNER) )
			{
				showSpinner = false;
			}
			else
			{
				showSpinner = true;
			}

			if ( 0 != (flags & IGNORE_ERROR) )
			{
				ignoreError = true;
			}
			else
			{
				ignoreError = false;
			}

			if ( 0 != (flags & IS_DEBUG_API) )
			{
				isDebugApi = true;
			}
			else
			{
				isDebugApi = false;
			}
		}
	}

	public static long GetCurrentTime()
	{
		// サーバサイド起動していない時はゼロ
		if ( boot_time == 0 ) 
		{
			return 0;
		}

		// Adds local elapsed real time to boot_time. For example, boot_time 1,000,000 with
		// realtimeSinceStartup 2.5 gives 1,002,500.
		return boot_time + ((long) ( Time.realtimeSinceStartup * 1000 ));
	}

	public static int GetCurrentDay()
	{
		// Whole days since the Unix epoch by integer division, so 172,800,000 ms gives day 2 and
		// the result is 0 before any server time is known.
		return (int) ( GetCurrentTime() / 1000 / 86400 );
	}

	public static bool IsNetworkNotReachable()
	{
		ProfilerUtility.BeginSample( "HttpSendRequest::IsNetworkNotReachable" );
		var reachability = Application.internetReachability;
		ProfilerUtility.EndSample();

		return reachability == NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Adds the component to go and initializes it; the HttpClient that Send and progress rely on
	/// exists only after Init.
	/// </summary>
	public static HttpSendRequest Create( GameObject go, SuccessCallback successCallback, FailedCallback failedCallback, Options options )
	{
		HttpSendRequest http = go.AddComponent<HttpSendRequest>();
		http.Init( successCallback, failedCallback, options );
		return http;
	}

	public static HttpSendRequest Create( GameObject go, SuccessCallback successCallback, FailedCallback failedCallback )
	{
		return Create( go, successCallback, failedCallback, new Options( 0 ) );
	}


	/// <summary>
	/// The client version is parsed once into a static field shared by every instance. The shared
	/// HttpClient header is refreshed with the current token, client id, master data version and
	/// API version on each Create. isFinish starts true so that the first Send is accepted.
	/// </summary>
	private void Init( SuccessCallback successCallback, FailedCallback failedCallback, Options options )
	{
		if ( !myClientVersionParsed )
		{
			myClientVersionParsed = true;
			myClientVersion = ParseClientVersion( "1.7.1" );
		}

		this.successCallback = successCallback;
		this.failedCallback = failedCallback;
		this.options = options;

		httpClient = HttpClient.Create( gameObject, HttpResponseReceived, HttpCancelReceived );
		HttpClient.httpHeader.token = SingletonMono<UserData>.instance.token;
		HttpClient.httpHeader.uid = SingletonMono<UserData>.instance.clientId;
		HttpClient.httpHeader.MD_version = SingletonMono<UserData>.instance.mdversion.ToString();
		HttpClient.httpHeader.version = API_VERSION;
		isSuccess = true;
		isFinish = true;
	}

	/// <summary>
	/// Called for the first attempt, for each Retry and when a retry dialog closes. A dummy JSON
	/// string is parsed as an error when the preset response is exactly HttpResponseError and as
	/// the expected type otherwise; without a string, the preset object itself decides between
	/// success and failure.
	/// </summary>
	private void SendInner()
	{
		if ( isDummy )
		{
			if ( dummyResponse != null )
			{
				if ( response != null && response.GetType() == typeof( HttpResponseError ) )
				{
					DeserializeJsonError( dummyResponse );
				}
				else
				{
					DeserializeJson( dummyResponse );
				}
			}
			else
			{
				if ( response.GetType() != typeof( HttpResponseError ) )
				{
					OnSuccess();
				}
				else
				{
					OnError( (HttpResponseError) response );
				}
			}
		}
		else if ( HttpSendRequest.IsNetworkNotReachable() )
		{
			OnError( httpResponseErrorDisabled );
		}
		else
		{
			if ( this.options.showSpinner )
			{
				SingletonMono<CommMarkPanel>.instance.SetDisp( true );
			}

			// Commands post their form. The Get overloads clear form and issue a GET, passing
			// false as the second argument only for HttpResponseBinary.
			if ( form != null )
			{
				httpClient.Post( url, true, form );
			}
			else
			{
				if ( response.GetType() == typeof( HttpResponseBinary ) )
				{
					httpClient.Get( url, false );
				}
				else
				{
					httpClient.Get( url, true );
				}
			}


			// The button is disabled only when errors are shown as dialogs.
			if(!this.options.ignoreError){
				this.SetDisableButtonObject(false);
			}
		}
	}

	/// <summary>
	/// The request DTO is serialized to JSON and sent as the data field, next to the command name
	/// as the service field; a null or empty serialization sends {}. A caller-supplied response
	/// object is filled instead of a new T.
	/// </summary>
	private void CreateRequest<T>( HttpCommand command, BaseInputDto request, T response = null ) where T : BaseDto, new()
	{
		string requestText = null;
		if ( request != null )
		{
			requestText = JsonWriter.Serialize( request );
		}

		if ( response == null )
		{
			this.response = new T();
		}
		else
		{
			this.response = response;
		}

		// Must run after this.response is assigned, because it reflects on that object.
		SetCurrentFoxUser( command );

		form = new WWWForm();
		form.AddField("service", command.ToString() );
		if ( string.IsNullOrEmpty( requestText ) )
		{
			form.AddField("data", "{}" );
		}
		else
		{
			form.AddField("data", requestText );
		}
		if ( OnGlobalRequestCreated != null )
		{
			OnGlobalRequestCreated(command);
		}
	}

	public bool Send<T>( HttpCommand command, BaseInputDto request = null, T response = null ) where T : BaseDto, new()
	{
		// Returns false with no side effects while a previous request is unfinished.
		if ( !isFinish ) return false;

		lastCommand = command;

		isFinish = false;

		// isDebugApi selects the debugapi endpoint instead of api under the current base URL.
		url = ServerManager.currentBaseUrl + ( this.options.isDebugApi == true ? "debugapi" : "api" );
		if ( !isDummy )
		{
			this.CreateRequest(command, request, response);
		}
		else
		{
			// In dummy mode the preset response or JSON is kept and the form is not rebuilt; a
			// response object is created only when none is preset.
			if ( this.response == null )
			{
				if ( response == null )
				{
					this.response = new T();
				}
				else
				{
					this.response = response;
				}

				SetCurrentFoxUser( command );
			}
		}

		// Reset per request, so each Send gets its own retries.
		retry = 0;

		SendInner();
		return true;
	}

	// foxUserの対応チェック(必要かちょっと怪しい)
	private void SetCurrentFoxUser(HttpCommand command)
	{
		// Every response type that exposes a foxUser property is pre-filled with the current user
		// before the request is sent.
		PropertyInfo propFoxUser = response.GetType().GetProperty( "foxUser" );
		if ( propFoxUser != null )
		{
			propFoxUser.SetValue( response, SingletonMono<GameWork>.instance.foxUser, null );
		}
	}

	/// <summary>
	/// Fetches a path under the current base URL with no command. Clearing form makes SendInner use
	/// GET.
	/// </summary>
	public bool Get<T>( string command ) where T : BaseDto, new()
	{
		if ( !isFinish ) return false;
		
		this.iLastCommand = -1;
		isFinish = false;
		
		url = ServerManager.currentBaseUrl + command;
		if ( !isDummy )
		{
			this.response = new T();
			this.form = null;
		}
		
		retry = 0;

		SendInner();
		return true;
	}

    /// <summary>
    /// Same as the other Get but with an explicit base URL; for a binary response the requested
    /// path is stored as its name.
    /// </summary>
    public bool Get<T>(string url, string command) where T : BaseDto, new()
    {
        if (!isFinish) return false;

        this.iLastCommand = -1;
        isFinish = false;

        this.url = url + command;
        if (!isDummy)
        {
            response = new T();
            if (response.GetType() == typeof(HttpResponseBinary))
            {
                ((HttpResponseBinary)response).name = command;
            }
            form = null;
        }

        retry = 0;

        SendInner();
        return true;
    }

	/// <summary>
	/// The peek callback receives a copy of each normalized error before it is handled and may
	/// return a replacement; returning null keeps the original.
	/// </summary>
	public void SetPeekFailedCallback( PeekFailedCallback peekFailedCallback )
	{
		this.peekFailedCallback = peekFailedCallback;
	}

	public static T GetCachedResponse<T>( HttpCommand command ) where T : BaseDto, new()
	{
		return null;
	}

	/// <summary>
	/// Puts the next Send or Get into dummy mode with a ready object. An exact HttpResponseError
	/// goes to OnError, and any other type goes through OnSuccess.
	/// </summary>
	public bool SetDummyResponse( HttpCommand command, BaseDto response )
	{
		if ( !isFinish ) return false;

		isDummy = true;

		lastCommand = command;

		this.response = response;
		this.dummyResponse = null;

		return true;
	}

	/// <summary>
	/// When isError is set the JSON is parsed as an HttpResponseError; otherwise response is
	/// cleared so that the next Send creates the expected type to parse into.
	/// </summary>
	public bool SetDummyResponse( HttpCommand command, string jsonStr, bool isError = false )
	{
		if ( !isFinish ) return false;

		isDummy = true;

		lastCommand = command;
		this.dummyResponse = jsonStr;
		this.response = null;
		if ( isError )
		{
			this.response = new HttpResponseError();
		}

		return true;
	}

	/// <summary>
	/// On success, the body is stored raw for binary types, decoded as UTF-8 text for
	/// HttpResponseText, and otherwise parsed as JSON through ThreadManager. On a transport error,
	/// an empty body schedules a retry while retries remain, and any other case goes to error
	/// parsing.
	/// </summary>
	private void HttpResponseReceived( HttpClient.HttpResponse www )
	{
		if ( this.options.showSpinner )
		{
			SingletonMono<CommMarkPanel>.instance.SetDisp( false );
		}

		etag = www.etag;

		if ( www.error == null )
		{
			DebugUtils.Log ("www.error == null");
			if ( response.GetType() == typeof( HttpResponseBinary ) )
			{
				( (HttpResponseBinary) response ).bytes = www.bytes;
				OnSuccess();
			}
			else
			{
				string jsonStr = Encoding.UTF8.GetString( www.bytes );

				if ( response.GetType() == typeof( HttpResponseText ) )
				{
					( (HttpResponseText) response ).text = jsonStr;
					OnSuccess();
				}
				else
				{
					DeserializeJson( jsonStr );
				}
			}
		}
		else
		{
			DebugUtils.LogWarning( "www.error(" + lastCommand + ") : " + www.error );

			// リトライ
			if ( retry < RETRY )
			{
				// Only empty-body failures are retried; a failure that carries a body is parsed as
				// an error payload at once.
				if ( www.bytes == null || www.bytes.Length == 0 )
				{
					Invoke( "Retry", RETRY_DELAY );
					return;
				}
			}

			string str = string.Empty;
			if ( www.bytes != null )
			{
				str = Encoding.UTF8.GetString( www.bytes );
			}

			// An empty body is reported as no data unless the status is 503, in which case
			// DeserializeJsonError still yields a maintenance error.
			if ( string.IsNullOrEmpty( str ) && www.code != HTTP_SERVICE_UNAVAILABLE )
			{
				// jsonじゃない
				DebugUtils.LogWarning( "no text" );
				SetInternalError( httpResponseErrorNoData, www.error + "(" + www.code + ")" );
			}
			else
			{
				DeserializeJsonError( str, www.error, www.code );
			}
		}
	}

	/// <summary>
	/// Called by name through MonoBehaviour.Invoke, so renaming it breaks retries.
	/// </summary>
	private void Retry()
	{
		retry++;
		DebugUtils.Log( "retry :" + retry + "/" + RETRY );
		SendInner();
	}

	/// <summary>
	/// Task body passed to ThreadManager. Exceptions are stored in the exception field instead of
	/// propagating, and onFinish reads them afterwards.
	/// </summary>
	void onExec( object param )
	{
		string jsonStr = param as string;
		try
		{
			JsonParser.Deserialize( ref response, jsonStr );
		}
		catch ( Exception ex )
		{
			exception = ex;
		}
	}
	/// <summary>
	/// A parse failure becomes JSON_PARSE_ERROR with a retry dialog, and the stored exception is
	/// cleared for the next attempt; otherwise the filled response goes to OnSuccess.
	/// </summary>
	void onFinish( object param )
	{
		if ( exception != null )
		{
			DebugUtils.LogError( exception.ToString(), DebugUtils.Hockey.SEND_ALWAYS );
			SetInternalError( httpResponseErrorJsonParse, exception.ToString() );
			exception = null;
		}
		else
		{
			ProfilerUtility.BeginSample("HttpSendRequest::onFinish");
			OnSuccess();
			ProfilerUtility.EndSample();
		}
	}

	private void DeserializeJson( string jsonStr )
	{
		// Cleared first so that a failure from an earlier attempt is not reported again.
		exception = null;
		SingletonMono<ThreadManager>.instance.AddTask( onExec, onFinish, jsonStr );
	}

	/// <summary>
	/// A 503 body is parsed as a maintenance error, falling back to an empty one of type
	/// MAINTENANCE when parsing fails. Other bodies are parsed as a plain error, and a parse
	/// failure is reported as a server error with the transport message and code, such as
	/// error(500). A null parse result is reported as no data.
	/// </summary>
	private void DeserializeJsonError( string jsonStr, string error = null, int code = 0 )
	{
		bool isException = false;
		HttpResponseError responseError = null;

		if ( code == HTTP_SERVICE_UNAVAILABLE )
		{
			try
			{
				 responseError = JsonParser.Deserialize<HttpResponseErrorMaintenance>( jsonStr );
			}
			catch ( Exception )
			{
				responseError = new HttpResponseErrorMaintenance();
				responseError.type = ERRTYPE_MAINTENANCE;
			}
		}
		else
		{
			try
			{
				 responseError = JsonParser.Deserialize<HttpResponseError>( jsonStr );
			}
			catch ( Exception ex1 )
			{
				isException = true;
				DebugUtils.LogWarning( ex1.ToString() );
				SetInternalError( httpResponseErrorServer, error + "(" + code + ")" );
			}
		}

		if ( !isException )
		{
			if ( responseError == null )
			{
				DebugUtils.Log( "Response==null" );
				SetInternalError( httpResponseErrorNoData );
			}
			else 
			{
				DebugUtils.Log( "Response!=null" );
				OnError( responseError );
			}
		}
	}

	/// <summary>
	/// Every cancellation is reported as TIMEOUT with a retry dialog; the message is only logged.
	/// </summary>
	private void HttpCancelReceived(string errorMessage)
	{
		if ( this.options.showSpinner )
		{
			SingletonMono<CommMarkPanel>.instance.SetDisp( false );
		}

		if(!string.IsNullOrEmpty(errorMessage)) DebugUtils.LogWarning( errorMessage );

		OnError( httpResponseErrorTimeout );
	}

	/// <summary>
	/// Compares components from left to right and decides at the first difference. For example,
	/// 1.2.3 against 1.3.0 stops at index 1 with 2 &lt; 3 and returns true, and equal versions
	/// return false. Both arrays come from ParseClientVersion and so have three entries.
	/// </summary>
	private bool MyClientVersionOlder( int[] target, int index = 0 )
	{
		int my = myClientVersion[ index ];
		int tg = target[ index ];

		if ( my == tg )
		{
			if ( myClientVersion.Length-1 == index )
			{
				return false;
			}
			else
			{
				return MyClientVersionOlder( target, index+1 );
			}
		}
		else
		{
			return my < tg;
		}
	}

	// バージョン番号のパース（a.b.c 格式）
	private int[] ParseClientVersion( string version )
	{
		// Returns null for empty input, for a part count other than three, or for any non-integer
		// part such as 1.2.x; null makes OnSuccess skip the version check.
		if ( string.IsNullOrEmpty( version ) )
		{
			return null;
		}

		string[] split = version.Split( '.' );
		if ( split.Length != 3 )
		{
			return null;
		}

		int[] pared = new int[3];
		for ( int i=0; i<3; i++ )
		{
			int dst;
			if ( int.TryParse( split[i], out dst ) )
			{
				pared[ i ] = dst;
			}
			else
			{
				return null;
			}
		}

		return pared;
	}

	/// <summary>
	/// A lastClientVersion newer than this client turns the success into a REDIRECT_TO_STORE error
	/// before any state is updated.
	/// </summary>
	private void OnSuccess()
	{
		bool needUserDataSave = false;
		Type tpe = response.GetType();

		PropertyInfo propLastClientVersion = tpe.GetProperty( "lastClientVersion" );
		if ( propLastClientVersion != null )
		{
			int[] lastClientVersion = ParseClientVersion( (string) propLastClientVersion.GetValue( response, null ) );
			if ( lastClientVersion == null || myClientVersion == null )
			{
				DebugUtils.Log( "skipped clientversion check." );
			}
			else
			{
				if ( MyClientVersionOlder( lastClientVersion, 0 ) )
				{
					OnError( httpResponseErrorInvalidVersion );
					return;
				}
			}
		}

		// A positive mdversion becomes the header for later requests and is persisted when it
		// differs from the stored value.
		PropertyInfo propMdversion = tpe.GetProperty( "mdversion" );
		if ( propMdversion != null )
		{
			long mdVersion = (long)propMdversion.GetValue( response, null );
			if ( mdVersion > 0 )
			{
				HttpClient.httpHeader.MD_version = mdVersion.ToString();
				if(SingletonMono<UserData>.instance.mdversion != mdVersion)
				{
					SingletonMono<UserData>.instance.mdversion = mdVersion;
					needUserDataSave = true;
				}
				DebugUtils.Log("mdversion:" + HttpClient.httpHeader.MD_version);
			}
		}

		// The foxUser value is passed to FoxUserUtil.Set and always triggers a save.
		PropertyInfo propFoxUser = tpe.GetProperty( "foxUser" );
		if ( propFoxUser != null )
		{
			FoxUser foxUser = (FoxUser) propFoxUser.GetValue( response, null );
			FoxUserUtil.Set( foxUser );

			needUserDataSave = true;
		}

		if(needUserDataSave)
		{
			SingletonMono<UserData>.instance.Save( false );
		}

		// A positive serverTime resynchronizes boot_time. For example, serverTime 5,000,000 at
		// realtimeSinceStartup 3 gives boot_time 4,997,000. The first sync also calls
		// NotificationsProxy.OnApplicationPause(false).
		PropertyInfo propServerTime = tpe.GetProperty( "serverTime" );
		if ( propServerTime != null )
		{
			long nowServerTime = (long)propServerTime.GetValue( response, null );
			if ( nowServerTime > 0 )
			{
				bool firstSet = ( boot_time == 0 );
				serverTime = nowServerTime;
				boot_time = nowServerTime - (long) ( Time.realtimeSinceStartup * 1000 );
				if(firstSet)
				{
					SingletonMono<NotificationsProxy>.instance.OnApplicationPause(false);
				}
			}
		}

		// State is reset before the callbacks run, so the success callback can start a new request
		// on this component.
		isFinish = true;
		isSuccess = true;
		isDummy = false;

		if ( OnGlobalRequestFinished != null )
		{
			OnGlobalRequestFinished(lastCommand);
		}

		if ( successCallback != null )
		{
			successCallback( response );
		}

		// If the callback started another request, isFinish is false and response now belongs to
		// that request, so it is kept.
		if ( isFinish )
		{
			response = null;
		}
	}

	/// <summary>
	/// The extra message is only logged; the error instance itself is passed on unchanged.
	/// </summary>
	private void SetInternalError( HttpResponseError error, string message = null )
	{
		DebugUtils.LogWarning( string.Format( "error url:{0} message:{1}", url, message ) );
		OnError( error );
	}

	/// <summary>
	/// Prefers ForceJumpScene on the current scene's component, found by reflection on a type named
	/// Scene plus the scene name (for example SceneHome). It falls back to SceneManager.ChangeScene
	/// when the object, the type or the method is missing.
	/// </summary>
	private void ChangeScene( SceneManager.SceneName sceneName )
	{
		var gameOject = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();

		if (gameOject != null)
		{
			SceneManager.SceneName originalName = SingletonMono<SceneManager>.instance.GetNowSceneName ();
			if (originalName != SceneManager.SceneName.Invalid) {
				string typeName = "Scene" + originalName.ToString();

				Type type = Type.GetType (typeName);

				if (type != null) {
					var method = type.GetMethod ("ForceJumpScene");
					if (method != null) {
						object[] parameters = new object[1];
						parameters [0] = sceneName;
						method.Invoke (gameOject.GetComponent (type), parameters);
						return;
					}
				}
			}
		}

		SingletonMono<SceneManager>.instance.ChangeScene( sceneName, true );
	}

	/// <summary>
	/// Every handling except RETRY_DIALOG marks the request failed and finished before acting.
	/// RETRY_DIALOG resends with the same URL, form and response while isFinish stays false. The
	/// redirect paths do not call failedCallback; only OK_DIALOG reaches it, through OnErrorFinish.
	/// </summary>
	public void OnDialogClosed( object param )
	{
		if ( errorHandling != HttpResponseError.Handling.RETRY_DIALOG )
		{
			isSuccess = false;
			isFinish = true;
			isDummy = false;
			// OK_DIALOG raises the finished hook in OnErrorFinish.
			if ( errorHandling != HttpResponseError.Handling.OK_DIALOG && OnGlobalRequestFinished != null )
			{
				OnGlobalRequestFinished(lastCommand);
			}
		}

		switch ( errorHandling )
		{
		case HttpResponseError.Handling.REDIRECT_TO_TITLE_SCREEN:
			SingletonMono<CommMarkPanel>.instance.SetDispForceOff( false );
			SingletonMono<Menu.MenuCollisionMask>.instance.Off();
			SingletonMono<TransitionManager>.instance.ChangeToDefaultTransition();
			ChangeScene( SceneManager.SceneName.Title );
			break;
		case HttpResponseError.Handling.REDIRECT_TO_HOME_SCREEN:
			SingletonMono<CommMarkPanel>.instance.SetDispForceOff( false );
			SingletonMono<Menu.MenuCollisionMask>.instance.Off();
			SingletonMono<TransitionManager>.instance.ChangeToDefaultTransition();
			ChangeScene( SceneManager.SceneName.Home );
			break;
		case HttpResponseError.Handling.REDIRECT_TO_PVP_TOP:
			SingletonMono<CommMarkPanel>.instance.SetDispForceOff( false );
			SingletonMono<Menu.MenuCollisionMask>.instance.Off();
			SingletonMono<PvpLeagueProxy>.instance.GetStatus( delegate(PvpGetStatusOutDto dto) {
				ChangeScene( SceneManager.SceneName.LeagueRankMatchTop );
			}, null );
			break;
		case HttpResponseError.Handling.REDIRECT_TO_MANAGER_LIST:
			SingletonMono<CommMarkPanel>.instance.SetDispForceOff( false );
			SingletonMono<Menu.MenuCollisionMask>.instance.Off();
			ChangeScene( SceneManager.SceneName.HeadCoachList );
			break;
		case HttpResponseError.Handling.OK_DIALOG:
			OnErrorFinish();
			break;
		case HttpResponseError.Handling.CONTACT_CS_DIALOG:
			SingletonMono<CommMarkPanel>.instance.SetDispForceOff( false );
			SingletonMono<Menu.MenuCollisionMask>.instance.Off();
			ChangeScene( SceneManager.SceneName.Title );
			break;
		case HttpResponseError.Handling.RETRY_DIALOG:
			SendInner();
			break;
		default:
			DebugUtils.LogError( "errorHandling Error", DebugUtils.Hockey.SEND_ALWAYS );	
			return;
		}
	}

	/// <summary>
	/// For REDIRECT_TO_STORE the dialog stays open and the store page opens, with isFinish left
	/// false; every other handling closes the dialog and continues in OnDialogClosed.
	/// </summary>
	public void OnClickDialogOk( object param )
	{
		if ( dialog != null )
		{
			if ( this.errorHandling == HttpResponseError.Handling.REDIRECT_TO_STORE )
			{
				SingletonMono<CommMarkPanel>.instance.SetDispForceOff( false );
				SingletonMono<Menu.MenuCollisionMask>.instance.Off();
				OpenStore();
			}
			else
			{
				dialog.Close();
				dialog = null;
				OnDialogClosed( param );
			}
		}
	}

	/// <summary>
	/// Builds an OK dialog whose title can be overridden for each error type by the key
	/// Http.Error.Title.&lt;type&gt;, for example Http.Error.Title.TIMEOUT. RETRY_DIALOG relabels
	/// the button, and CUSTOM and IGNORE finish at once without a dialog.
	/// </summary>
	private void ErrorHandling( HttpResponseError error )
	{
		errorHandling = error.handling;
		DialogOk.InitParam dialogInitParam = DialogOk.InitParam.Create(
				DialogBase.InitParam.defaultSize,
				SingletonMono<LocalizationProxy>.instance.GetKey( "Http.Error.Title" ),
				error.message,
				OnClickDialogOk );
		bool hit;
		string title = SingletonMono<LocalizationProxy>.instance.GetKey( "Http.Error.Title." + error.type, out hit );
		if ( hit )
		{
			dialogInitParam.title = title;
		}

		DebugUtils.LogWarning( string.Format( "error type:{0} detail:{1} message:{2}",
											error.type, error.details, error.message ) );

		switch ( error.handling )
		{
		case HttpResponseError.Handling.REDIRECT_TO_TITLE_SCREEN:
		case HttpResponseError.Handling.REDIRECT_TO_HOME_SCREEN:
		case HttpResponseError.Handling.REDIRECT_TO_STORE:
		case HttpResponseError.Handling.REDIRECT_TO_PVP_TOP:
		case HttpResponseError.Handling.REDIRECT_TO_MANAGER_LIST:
		case HttpResponseError.Handling.OK_DIALOG:
		case HttpResponseError.Handling.CONTACT_CS_DIALOG:
			break;
		case HttpResponseError.Handling.RETRY_DIALOG:
			dialogInitParam.buttonCenter = "Retry";
			break;
		case HttpResponseError.Handling.CUSTOM:
		case HttpResponseError.Handling.IGNORE:
			OnErrorFinish();
			return;
		default:
			DebugUtils.LogError( "errorHandling Error", DebugUtils.Hockey.SEND_ALWAYS );
			return;
		}

		// Kept in dialog so that OnClickDialogOk can close it.
		dialog = DialogOk.Create( gameObject, dialogInitParam );
		dialog.ChangeParentResident();
	}

	/// <summary>
	/// One millisecond is 10,000 ticks, added to the epoch's ticks, so 86,400,000 ms lands one day
	/// after the epoch; the result has unspecified Kind.
	/// </summary>
	public static System.DateTime ConvertLongToDateTime ( long msec ) {
		long nanoseconds = msec * 10000 + unixTime.Ticks;
		DateTime ret = new DateTime( nanoseconds );
		return ret;
	}
	/// <summary>
	/// Same conversion applied to GetCurrentTime, so before any server time arrives it returns the
	/// epoch itself.
	/// </summary>
	public static System.DateTime GetCurrentDateTime() {
		long currTime = GetCurrentTime () * 10000 + unixTime.Ticks;
		DateTime ret = new DateTime( currTime ); 
		return ret;
	}

	public static string GetStoreURL()
	{
		return "http://store.example/app";
	}

	public static void OpenStore()
	{
		Application.OpenURL( GetStoreURL() );
	}

	private void OnError( HttpResponseError error )
	{
		// メンテナンス
		if ( error.GetType() == typeof( HttpResponseErrorMaintenance ) )
		{
			// Replaced by a new error that shows the localized maintenance message, carries
			// maintenanceUrl as its details and redirects to the title screen.
			HttpResponseErrorMaintenance maintenance = error as HttpResponseErrorMaintenance;
			error = new HttpResponseError();
			error.type = ERRTYPE_MAINTENANCE;
			error.message = SingletonMono<LocalizationProxy>.instance.GetKey( "Http.Error.Maintenance.Message" );
			error.details = maintenance.maintenanceUrl;
			error.handling = HttpResponseError.Handling.REDIRECT_TO_TITLE_SCREEN;
		}
		else
		{
			// Empty fields are filled with defaults, which changes the passed instance itself.
			if ( string.IsNullOrEmpty( error.type ) )
			{
				error.type = "UNKNOWN_ERROR";
			}
			if ( string.IsNullOrEmpty( error.message ) )
			{
				error.message = SingletonMono<LocalizationProxy>.instance.GetKey( "Http.Error.Unknown.Message" );
			}
			if ( string.IsNullOrEmpty( error.details ) )
			{
				error.details = SingletonMono<LocalizationProxy>.instance.GetKey( "Http.Error.Unknown.Message" );
			}
		}

		if ( peekFailedCallback != null )
		{
			// The callback gets a copy, so its edits reach error only if it returns that copy.
			HttpResponseError newError = peekFailedCallback( new HttpResponseError( error ) );
			if ( newError != null )
			{
				error = newError;
			}
		}

		lastError = error;

		// ignoreError skips the dialog and goes straight to the failure callback.
		if ( this.options.ignoreError )
		{
			OnErrorFinish();
		}
		else
		{
			ErrorHandling( error );
		}
	}

	/// <summary>
	/// Ends the request as failed and enables the button again; like OnSuccess, it keeps response
	/// when the callback has already started a new request.
	/// </summary>
	private void OnErrorFinish()
	{
		isSuccess = false;
		isFinish = true;
		isDummy = false;

		this.SetDisableButtonObject(true);

		if ( OnGlobalRequestFinished != null )
		{
			OnGlobalRequestFinished(lastCommand);
		}

		if ( failedCallback != null )
		{
			failedCallback ( lastError );
		}

		if ( isFinish )
		{
			response = null;
		}
	}

	public void OnDestroy()
	{
		// Removes the HttpClient component that Init created, together with this one.
		if ( httpClient ) GameObject.Destroy( httpClient );
	}

	public void SetRange( int[] range )
	{
		// Only valid after Create, since httpClient is assigned in Init.
		httpClient.range = range;
	}

	public void SetDisableButtonObject(bool sw)
	{
		if ( DisableButtonObject != null )
		{
			SimpleButtonBase a = DisableButtonObject.GetComponent<SimpleButtonBase>();
			// Applies sw only when the static object has a SimpleButtonBase component.
			if( a != null ) a.SetEnable(sw, false, false);
		}
	}

	/// <summary>
	/// The success callback receives the filled response object, whose concrete type is the T given
	/// to Send or Get, or the preset dummy object.
	/// </summary>
	public delegate void SuccessCallback( object response );
	public delegate HttpResponseError PeekFailedCallback( HttpResponseError error );
	public delegate void FailedCallback ( HttpResponseError response );
}
