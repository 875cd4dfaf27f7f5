/*
 * String helpers: turn literal \n sequences into newlines, test a prefix with an ordinal
 * comparison, and parse enum names.
 */
using UnityEngine;


namespace Torravan
{
public static class StringExtensions
{

	public static string ReplaceLineFeed(this string text)
	{
		if(text == null) return null;
		// Replaces the two characters backslash and n with a newline; null passes through
		// unchanged.
		return text.Replace(@"\n", "\n");
	}

	/// <summary>
	/// StartsWith by ordinal comparison (no culture rules).
	/// </summary>
	public static bool FastStartsWith(this string text, string value)
	{
		return text.StartsWith(value, System.StringComparison.Ordinal);
	}

	public static T ToEnum<T>(this string text) where T : struct
	{
		// The match is case-sensitive and throws for unknown names or null.
		return (T)System.Enum.Parse(typeof(T), text);
	}
}


}
