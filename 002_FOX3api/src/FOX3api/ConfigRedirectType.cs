/*
 * Redirect targets with explicit values up to PLAYER = 12; common and eventList follow as 13 and
 * 14.
 */
namespace FOX3api
{
	public enum ConfigRedirectType
	{
		NONE=0,
		URL=1,
		HOME=2,
		SCOUT=3,
		SCOUT_GACHA=4,
		SCOUT_POINTS=5,
		SCOUT_ITEMS=6,
		SCOUT_COINS=7,
		TEAM=8,
		TEAM_FORMATION=9,
		MATCH=10,
		MATCH_PVP=11,
		PLAYER=12,
		common,
		eventList
	}
}
