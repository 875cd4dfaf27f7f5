// Stand-in for HockeyApp's Unity component (crash reports): nothing is sent anywhere; once
// StartSendingLogs has run, each report handed to it is written to the log.
using UnityEngine;

public class HockeyAppAndroid : MonoBehaviour
{
	public string userID;
	public string gameServerURL;
	bool sending;

	public void StartSendingLogs()
	{
		sending = true;
	}

	public void OnHandleLogCallback(string logString, string stackTrace, LogType type)
	{
		if (sending) Debug.Log("HockeyApp report (" + type + ", user " + userID + "): " + logString + "\n" + stackTrace);
	}
}
