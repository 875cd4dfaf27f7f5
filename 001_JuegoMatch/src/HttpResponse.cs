/*
 * Error and plain-text payload types for HTTP responses. An error carries a type code, a message,
 * details and a Handling value, which the request layer switches on to choose a dialog, a scene
 * redirect or a silent failure. The copy constructor gives a caller a separate instance that it
 * can change without altering the source.
 */
using FOX3api;

public class HttpResponseError : BaseDto
{
	public const string TYPE_MANAGER_EXPIRED = "MANAGER_EXPIRED";

	public enum Handling
	{
		REDIRECT_TO_TITLE_SCREEN,
		REDIRECT_TO_HOME_SCREEN,
		REDIRECT_TO_STORE,
		REDIRECT_TO_PVP_TOP,
		REDIRECT_TO_MANAGER_LIST,
		RETRY_DIALOG,
		OK_DIALOG,
		CONTACT_CS_DIALOG,
		CUSTOM,
		IGNORE
	}

	public HttpResponseError() {}

	public HttpResponseError( HttpResponseError org )
	{
		type = org.type;
		message = org.message;
		details = org.details;
		handling = org.handling;
	}

	public HttpResponseError( string type, string message, string details, Handling handling )
	{
		this.type = type;
		this.message = message;
		this.details = details;
		this.handling = handling;
	}

	public string type { get; set; }
	/// <summary>
	/// Virtual so that a subclass can produce the text lazily, as HttpResponseErrorInternal does
	/// from localization keys.
	/// </summary>
	public virtual string message { get; set; }
	public virtual string details { get; set; }
	public Handling handling { get; set; }

	public void Log()
	{
		Torravan.DebugUtils.Log( "  type:" + type );
		Torravan.DebugUtils.Log( "  message:" + message );
		Torravan.DebugUtils.Log( "  details:" + details );
		Torravan.DebugUtils.Log( "  handling:" + handling );
	}
}

public class HttpResponseErrorMaintenance : HttpResponseError
{
	public HttpResponseErrorMaintenance() {}

	public string maintenanceUrl { get; set; }
}

public class HttpResponseText : BaseDto
{
	public HttpResponseText() {}
	public string text { get; set; }
}
