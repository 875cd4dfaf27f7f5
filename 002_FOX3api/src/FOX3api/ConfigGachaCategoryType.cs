/*
 * Gacha categories; LIMITED through TRADE continue after COINS = 3 as 4 to 7.
 */
namespace FOX3api
{
	public enum ConfigGachaCategoryType
	{
		PLAYER=0,
		POINTS=1,
		TICKET=2,
		COINS=3,
		LIMITED,
		PREMIUM,
		STANDARD,
		TRADE
	}
}
