/*
 * Builds ability-type sprite names by appending a category string to a fixed prefix; the enum
 * overload uses the parameter's numeric value plus one, so value 0 gives "AbilityType_Pentagon_1".
 */
using FOX3api;


public class AbilityTypeSprite
{
	private const string SpriteNamePrefix = "AbilityType_Pentagon_";

	public static string ToSpriteName(string category)
	{
		return SpriteNamePrefix + category;
	}

	public static string ToSpriteName(ConfigPlayerPrimaryParameter configPlayerPrimaryParameter)
	{
		string category = ((int)configPlayerPrimaryParameter + 1).ToString();
		return ToSpriteName(category);
	}
}
