/*
 * Spend places: SHOP = 0, GACHA = 1, RECOVERY = 2.
 */
namespace FOX3api
{
	public enum SpentType
	{
		SHOP = 0,
		GACHA = 1,
		RECOVERY = 2
	}
}
