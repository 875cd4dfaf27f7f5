/*
 * Team condition kinds: NONE = 0, then nationality, league, club, rarity as 1 to 4.
 */
namespace FOX3api
{
	public enum ConfigTeamConditionType
	{
		NONE=0,
		NATIONALITY=1,
		LEAGUE=2,
		CLUB=3,
		RARITY=4
	}
}
