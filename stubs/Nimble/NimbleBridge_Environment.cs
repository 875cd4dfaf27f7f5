// Stand-in for the Nimble SDK's application / Synergy environment and log components (native device
// SDK). The application facts come from the game's BuildConfiguration; the Synergy ids are made once
// per install and kept in PlayerPrefs (an anonymous device identity, no login).
using System;
using UnityEngine;

public class NimbleBridge_ApplicationEnvironment
{
	static readonly NimbleBridge_ApplicationEnvironment component = new NimbleBridge_ApplicationEnvironment();

	public static NimbleBridge_ApplicationEnvironment GetComponent() { return component; }

	public string GetApplicationBundleId() { return BuildConfiguration.bundleIdentifier; }
	public string GetApplicationName() { return BuildConfiguration.productName; }
	public string GetApplicationVersion() { return BuildConfiguration.clientVersion; }
}

public class NimbleBridge_SynergyEnvironment
{
	static readonly NimbleBridge_SynergyEnvironment component = new NimbleBridge_SynergyEnvironment();

	public static NimbleBridge_SynergyEnvironment GetComponent() { return component; }

	public bool IsDataAvailable() { return true; }
	public string GetSynergyId() { return Id("Nimble.synergyId"); }
	public string GetEADeviceId() { return Id("Nimble.eaDeviceId"); }
	public string GetEAHardwareId() { return Id("Nimble.eaHardwareId"); }

	static string Id(string key)
	{
		string id = PlayerPrefs.GetString(key);
		if (string.IsNullOrEmpty(id))
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(key, id);
			PlayerPrefs.Save();
		}
		return id;
	}
}

public class NimbleBridge_Log
{
	public enum NimbleBridge_Log_Level
	{
		LEVEL_INFO = 300
	}

	static readonly NimbleBridge_Log component = new NimbleBridge_Log();
	static int threshold;

	public static NimbleBridge_Log GetComponent() { return component; }

	public void SetThreshold(int level) { threshold = level; }

	public static void LOG(NimbleBridge_Log_Level level, string message)
	{
		if ((int)level >= threshold) Debug.Log("[Nimble] " + message);
	}
}
