/*
 * Compile-time constants for the build's identity, version values, default language, a
 * crash-reporting app id and two server-list addresses.
 */
using System;

public class BuildConfiguration
{
	public const string companyName = "Sample Studio Inc.";
	public const string productName = "Pitch Stars PS";
	public const string bundleIdentifier = "com.example.pitchstars";
	public const string clientVersion = "1.7.1";
	public const string bundleVersion = "1.7.1";
	/// <summary>
	/// Being const, these values are copied into any assembly that reads them when it is compiled.
	/// </summary>
	public const Int32 versionCode = 57600;
	public const string defaultLanguage = "eng";
	public const string hockeyAppId = "YOUR_HOCKEYAPP_ID";
	public const string primaryServerListUrl = "https://assets.example/server-select/live/servers.json";
	public const string secondaryServerListUrl = "https://assets.example/server-select/live/servers.json";
}
