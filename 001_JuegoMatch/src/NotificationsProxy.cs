/*
 * Keeps a map from notification text to due time in milliseconds. When the app pauses it schedules
 * each future entry through an Android plugin with a delay in seconds, and on resume it clears
 * them all. Start must create the map before messages are registered.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class NotificationsProxy : BaseProxy<NotificationsProxy>
{
	Dictionary<string, long> messages;
	AndroidJavaObject m_plugin = null;

	public void RegisterMessage(string text, long time)
	{
		// The text is the key, so registering the same text again only replaces its due time.
		if (messages.ContainsKey(text)){
			messages[text] = time;
		}else{
			messages.Add(text, time);
		}
	}
	
	public void UnregisterMessage(string text)
	{
		if (messages.ContainsKey(text)){
			messages.Remove(text);
		}
	}

	void Start()
	{
		messages = new Dictionary<string, long>();
		m_plugin = new AndroidJavaObject("com.ea.gp.fwcs2016.plugin.LocalNotification", new object[]{});
	}
	
	public void OnApplicationPause(bool pauseStatus)
	{
		//ブランク起動も考慮する
		if (HttpSendRequest.GetCurrentTime() == 0){
			return;
		}
		if (pauseStatus)
		{
			if (!GameOptions.AllowLocalNotifications)
			{
				return;
			}
			foreach (KeyValuePair<string, long> pair in messages)
			{
				// Gives whole seconds, rounded down: a due time 90,500 ms ahead schedules at 90 s,
				// and a time already past is skipped.
				int delay = (int)((pair.Value - HttpSendRequest.GetCurrentTime()) / 1000L);
				if (delay >= 0) {
					RegisterNotification(pair.Key, delay);
				}
			}
		}
		else
		{
			UnregisterAllNotifications();
		}
	}

	protected override void DestroyProxy()
	{
		
	}
	
	protected override void ResetProxy()
	{
		
	}

	void RegisterNotification(string text, int delay_sec)
	{
		m_plugin.Call("sendNotification", text, delay_sec);
	}

	void UnregisterAllNotifications()
	{
		m_plugin.Call("clearAllNotifications");
	}
	
}
