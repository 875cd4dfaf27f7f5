/*
 * Expands %Keyword% tokens in a message into live values from the user, stamina, manager and
 * client singletons. Convert scans the text, chkKeyword finds each closing '%', and
 * GetKeywordValue looks up the value.
 */
using System;
using System.Collections.Generic;
using Torravan;
public class MessageVariable
{
	private static Dictionary<string, int> lu;

	/// <summary>
	/// Returns null, not empty, for null or empty input. Example: "Coins %SC%!" becomes "Coins " +
	/// coin count + "!".
	/// </summary>
	public static string Convert(string src)
	{
		if (string.IsNullOrEmpty(src))
		{
			return null;
		}
		ProfilerUtility.BeginSample("MessageVariable::Convert");
		int length = src.Length;
		string text = string.Empty;
		string keyword = string.Empty;
		for (int i = 0; i < length; i++)
		{
			if (src[i] == '%')
			{
				int num = MessageVariable.chkKeyword(src, i, out keyword);
				// An equal index means there is no usable token, so the '%' is copied literally.
				if (i == num)
				{
					text += src[i];
				}
				else
				{
					string keywordValue = MessageVariable.GetKeywordValue(keyword);
					text += keywordValue;
					// Jumps to the closing '%'; the loop's i++ then resumes after it. A token with
					// an unknown keyword is dropped from the output.
					i = num;
				}
			}
			else
			{
				text += src[i];
			}
		}
		ProfilerUtility.EndSample();
		return text;
	}

	public static string GetKeywordValue(string keyword)
	{
		// Each case returns empty if any object in its chain is missing, so a token never throws
		// during expansion.
		if (string.IsNullOrEmpty(keyword))
		{
			return string.Empty;
		}
		string text = keyword;
		switch (text)
		{
		case "SC":
			if (UserProxy.instance == null)
			{
				return string.Empty;
			}
			return UserProxy.instance.GetLocalSoccerCoin().ToString();
		case "Training":
			if (UserProxy.instance == null)
			{
				return string.Empty;
			}
			return UserProxy.instance.GetLocalTrainingPoints().ToString();
		case "Scout":
			if (UserProxy.instance == null)
			{
				return string.Empty;
			}
			return UserProxy.instance.GetLocalScoutPoints().ToString();
		case "Ticket":
			if (UserProxy.instance == null)
			{
				return string.Empty;
			}
			return UserProxy.instance.GetLocalChallengeTickets().ToString();
		case "ClubName":
			if (GameWork.instance == null)
			{
				return string.Empty;
			}
			if (GameWork.instance.foxUser == null)
			{
				return string.Empty;
			}
			if (GameWork.instance.foxUser.profile == null)
			{
				return string.Empty;
			}
			return GameWork.instance.foxUser.profile.clubName;
		case "NowStamina":
			if (GameWork.instance == null)
			{
				return string.Empty;
			}
			if (GameWork.instance.foxUser == null)
			{
				return string.Empty;
			}
			if (GameWork.instance.foxUser.status == null)
			{
				return string.Empty;
			}
			if (GameWork.instance.foxUser.status.stamina == null)
			{
				return string.Empty;
			}
			return GameWork.instance.foxUser.status.stamina.currentValue.ToString();
		case "MaxStamina":
			if (GameWork.instance == null)
			{
				return string.Empty;
			}
			if (GameWork.instance.foxUser == null)
			{
				return string.Empty;
			}
			if (GameWork.instance.foxUser.status == null)
			{
				return string.Empty;
			}
			if (GameWork.instance.foxUser.status.stamina == null)
			{
				return string.Empty;
			}
			return GameWork.instance.foxUser.status.stamina.maxValue.ToString();
		case "HeadCoachName":
		{
			if (KadaiProxy.instance == null)
			{
				return string.Empty;
			}
			FOX3api.ConfigKadaiManager configKadaiManagerById = KadaiProxy.instance.GetConfigKadaiManagerById(KadaiProxy.instance.currentKadaiManagerId);
			if (configKadaiManagerById == null)
			{
				return string.Empty;
			}
			return configKadaiManagerById.name;
		}
		case "ClientId":
			if (GameWork.instance == null)
			{
				return string.Empty;
			}
			return GameWork.instance.GetClientIdWithPrefix();
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the index of the next '%' when the text between the two signs is non-empty.
	/// Otherwise it returns startIndex, so "%%" and an unclosed "%" stay literal. Example: "50%%"
	/// returns both signs unchanged.
	/// </summary>
	private static int chkKeyword(string str, int startIndex, out string keyword)
	{
		int length = str.Length;
		string text = string.Empty;
		keyword = string.Empty;
		for (int i = startIndex + 1; i < length; i++)
		{
			if (str[i] == '%')
			{
				if (text.Length > 0)
				{
					keyword = text;
					return i;
				}
				return startIndex;
			}
			text += str[i];
		}
		return startIndex;
	}
}
