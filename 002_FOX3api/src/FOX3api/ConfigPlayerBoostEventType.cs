/*
 * Boost targets 0 to 9, each LIMITED_ one five above its plain twin; then COMPETITION_SEASON 10,
 * NONE 11, PLAYER 12.
 */
namespace FOX3api
{
	public enum ConfigPlayerBoostEventType
	{
		PLAYER_ID=0,
		FIFA_ID=1,
		CLUB=2,
		LEAGUE=3,
		NATIONALITY=4,
		LIMITED_PLAYER_ID=5,
		LIMITED_FIFA_ID=6,
		LIMITED_CLUB=7,
		LIMITED_LEAGUE=8,
		LIMITED_NATIONALITY=9,
		COMPETITION_SEASON,
		NONE,
		PLAYER
	}
}
