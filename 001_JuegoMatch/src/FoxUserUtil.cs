/*
 * Copies a server user record into game state: the user goes to GameWork, and the token and client
 * id go to the HTTP header and UserData. A null user changes nothing.
 */
using FOX3api;
using UnityEngine;

public class FoxUserUtil {

	public static void Set(FoxUser foxUser)
	{
		if (foxUser == null)
			return;

		Torravan.SingletonMono<GameWork>.instance.foxUser = foxUser;
		if (foxUser.auth != null)
		{
			Torravan.HttpClient.httpHeader.token = foxUser.auth.token;
			Torravan.SingletonMono<UserData>.instance.token = foxUser.auth.token;
		}
		if (foxUser.clientId != null)
		{
			// The analytics user id is set only when the client id differs from the uid already in
			// the header.
			if (Torravan.HttpClient.httpHeader.uid != foxUser.clientId)
			{
				Torravan.SingletonMono<AnalyticsProxy>.instance.SetUserId(foxUser.clientId);
			}
			Torravan.HttpClient.httpHeader.uid = foxUser.clientId;
			Torravan.SingletonMono<UserData>.instance.clientId = foxUser.clientId;
		}
	}
}
