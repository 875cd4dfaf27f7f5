/*
 * Singleton that holds the current user and the point exchange statuses, plus helpers for user ids
 * that carry a server prefix. Create adds the component, and Init creates UserData on the same
 * object and loads it.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;

public class GameWork : Torravan.SingletonMono<GameWork>
{
	public FoxUser foxUser;
    public List<PointExchangeStatus> pointsExchangeStatus;

    public FoxUser FoxUser
    {
		get { return foxUser; }
		set { foxUser = value; }
	}

	public string GetClientIdWithPrefix()
	{
		return Torravan.SingletonMono<UserData>.instance.serverShortName
			+ "-" + Torravan.SingletonMono<UserData>.instance.clientId;
	}

	public static string RemoveUserIdPrefix(string userId)
	{
		string prefix = GetUserIdPrefix(userId);
		if (prefix != null && 0 < prefix.Length)
			userId = userId.Remove(0, prefix.Length + 1);

		return userId;
	}

	/// <summary>
	/// Splits the id on '-'. With three parts, the first part is returned. With two parts, the
	/// first is returned unless it is exactly five characters long. Any other count returns null.
	/// For example, "jp1-678" gives "jp1" and "12345-678" gives null. RemoveUserIdPrefix then drops
	/// the prefix and its hyphen, so "jp1-678" becomes "678".
	/// </summary>
	public static string GetUserIdPrefix(string userId)
	{
		var split = userId.Split("-"[0]);
		if (split.Length == 3)
			return split[0];
		if (split.Length == 2)
		{
			if (split[0].Length == 5)
				return null;
			else
				return split[0];
		}
		if (split.Length == 1)
			return null;

		return null;
	}

	public static GameWork Create(GameObject go)
	{
		var gameRoot = go.AddComponent<GameWork>();
		gameRoot.Init();

		return gameRoot;
	}
	
	public void ClearLogs()
	{
	}

	public void ShowLogs( bool flag )
	{
	}

	void Init()
	{
		UserData.Create(gameObject);
		Torravan.SingletonMono<UserData>.instance.Load();
	}
}
