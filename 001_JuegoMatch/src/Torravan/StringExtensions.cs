using UnityEngine;


namespace Torravan
{
public static class StringExtensions
{

	/// <summary>
	/// Turns the escaped sequence backslash-n into real newlines. Null passes through as null.
	/// </summary>
	public static string ReplaceLineFeed(this string text)
	{
		if(text == null) return null;
		return text.Replace(@"\n", "\n");
	}
}


}
