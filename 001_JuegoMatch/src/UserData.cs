using System.Collections.Generic;
using System.Reflection;
using FOX3api;
using Pathfinding.Serialization.JsonFx;
using Torravan;
using UnityEngine;

/// <summary>
/// The saved user. Each public field is kept in PlayerPrefs as JSON under "UserData." + its name.
/// </summary>
public class UserData : SingletonMono<UserData>
{
	const string PREFS_KEY = "UserData.";

	public string clientId;
	public string token;
	public string PrevClientId;
	public string NewAccountToken;
	public long mdversion;
	public string serverKey;
	public string serverUrl;
	public string serverShortName;
	public string serverUrlVersion;
	public string serverListRawString;
	public int matchPlaySpeedIndex;
	public Dictionary<Period, List<int>> matchScoredTime = new Dictionary<Period, List<int>>();
	public DivergenceHistory divergenceHistory;
	public HeadCoachListHistory headCoachListHistory;

	static FieldInfo[] Fields
	{
		get { return typeof(UserData).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly); }
	}

	public static UserData Create(GameObject go)
	{
		return go.AddComponent<UserData>();
	}

	public void Load()
	{
		foreach (FieldInfo field in Fields)
		{
			string json = PlayerPrefs.GetString(PREFS_KEY + field.Name, null);
			if (json != null)
			{
				field.SetValue(this, JsonReader.Deserialize(json, field.FieldType));
			}
		}
	}

	/// <summary>
	/// Writes every field to PlayerPrefs; with force the prefs are also written to disk now.
	/// </summary>
	public void Save(bool force)
	{
		foreach (FieldInfo field in Fields)
		{
			PlayerPrefs.SetString(PREFS_KEY + field.Name, JsonWriter.Serialize(field.GetValue(this)));
		}
		if (force)
		{
			PlayerPrefs.Save();
		}
	}

	public void ForceSave()
	{
		Save(true);
	}

	/// <summary>
	/// Forgets the account and its histories; the server settings, mdversion, PrevClientId and NewAccountToken stay.
	/// </summary>
	public void DeleteCurrentUser()
	{
		clientId = null;
		token = null;
		matchScoredTime = new Dictionary<Period, List<int>>();
		divergenceHistory = null;
		headCoachListHistory = null;
		ForceSave();
	}
}
