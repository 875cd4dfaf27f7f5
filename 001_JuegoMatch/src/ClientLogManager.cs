/*
 * Builds client log entries, each a category and a text, and posts them to the server in one
 * request. Each public send method wraps its input in a list of ClientLog objects and passes it to
 * SendLogs, which adds game and OS version fields. Get the instance through Create: it attaches
 * the component to the Resident object and runs Init, which builds the HTTP requester that
 * SendLogs uses, with the spinner hidden and errors ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;


public class ClientLogManager : Torravan.SingletonMono<ClientLogManager>
{
	public static string CAT_SCREEN = "Screen";
	public static string CAT_STEP = "Step";
	public static string CAT_DEVICE = "Device";
	public static string CAT_BG_DOWNLOAD_ENABLED = "BGDownloadEnabled";
	public static string CAT_LOAD_WEB_VIEW = "LOAD_WEB_VIEW";

	private HttpSendRequest httpSendRequest;

    /// <summary>
    /// Reuses the component already on the Resident object. Only a newly added component gets Init,
    /// so repeated calls share one requester.
    /// </summary>
    public static ClientLogManager Create()
    {
		var obj = Torravan.SingletonMono<Resident>.instance.gameObject;
		var clientLogManager = obj.GetComponent<ClientLogManager>();
		if (clientLogManager == null)
		{
		    clientLogManager = obj.AddComponent<ClientLogManager>();
		    clientLogManager.Init();
        }

		return clientLogManager;
    }

	public void SendLog(string category, string log)
	{
		SendLog(category, string.Empty, log);
	}

	public void SendLog(string category, string subcategory, string log)
	{
		List<ClientLog> logs = new List<ClientLog>();
		ClientLog clientLog = new ClientLog();
		clientLog.category = category;
		clientLog.log = log;
		logs.Add(clientLog);
		
		SendLogs(logs);
	}

	public void SendMultipleLogs(string[] categories, string[] logStrings)
	{
		SendMultipleLogs(categories, null, logStrings);
	}

	public void SendMultipleLogs(string[] categories, string[] subcategories, string[] logStrings)
	{
		List<ClientLog> logs = new List<ClientLog>();
		// The loop reads logStrings and subcategories using the length of categories, so the
		// arrays must match. The assert reports a mismatch but does not stop the loop.
		Torravan.DebugUtils.Assert(categories.Length == logStrings.Length, "Must send same number of categories and logs", Torravan.DebugUtils.Hockey.SEND_ALWAYS);
		for (int i = 0; i < categories.Length; ++i)
		{
			// The subcategory is appended with no separator, so "Step" plus "Login" gives
			// "StepLogin". A null subcategories array adds nothing.
			string category = categories[i] + (subcategories != null ? subcategories[i] : string.Empty);
			string log = logStrings[i];
			ClientLog clientLog = new ClientLog();
			clientLog.category = category;
			clientLog.log = log;
			logs.Add(clientLog);
		}
		
		SendLogs(logs);
	}

	public void SendLogWebView(string url)
	{
		// Builds the JSON text by plain concatenation, using the current scene name and only the
		// part of the url after the host.
		SendLog(CAT_LOAD_WEB_VIEW, "{\"scene\":\"" + Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneName() + "\",\"url\":\"" + PathAndQuery(url) + "\"}");
	}

	private void SendLogs(List<ClientLog> logs)
	{
		ClientLogInDto clientLogInDto = new ClientLogInDto();
		clientLogInDto.gameVer = "1.7.1";
		clientLogInDto.logs = logs;
		clientLogInDto.osVer = SystemInfo.operatingSystem;
        
		httpSendRequest.Send<NullOutDto>(HttpCommand.client_log, clientLogInDto);
	}

	void Init()
	{
		var options = new HttpSendRequest.Options(HttpSendRequest.Options.HIDE_SPINNER | HttpSendRequest.Options.IGNORE_ERROR);
		httpSendRequest = HttpSendRequest.Create(gameObject, null, null, options);
	}

	private string PathAndQuery(string url)
	{
		int i = url.IndexOf("://");
		if (i < 0)
		{
			return url;
		}
		
		i = url.IndexOf("/", i + 3);
		if (i < 0)
		{
			return url;
		}
		
		return url.Substring(i + 1);
	}
}
