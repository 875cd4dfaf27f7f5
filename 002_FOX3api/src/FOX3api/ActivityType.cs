/*
 * Three activity kinds with fixed values: GACHA 0, LEAGUE 1, FRIENDLY_MATCH 2.
 */
namespace FOX3api
{
	public enum ActivityType
	{
		GACHA = 0,
		LEAGUE = 1,
		FRIENDLY_MATCH = 2
	}
}
