/*
 * Screen identifiers for protobuf-net; NONE = 0 and ANY_HOME = 1 come before the specific screens,
 * numbered up to EVENT_LIST = 12.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigScreenType
	{
		NONE = 0,
		ANY_HOME = 1,
		HOME = 2,
		SHOP = 3,
		TEAM = 4,
		MATCH = 5,
		PLAYER = 6,
		SCOUT_RESULT = 7,
		PVP_RESULT = 8,
		LOGIN_BONUS = 9,
		TUTORIAL = 10,
		MATCH_RESULT = 11,
		EVENT_LIST = 12,
		/// <summary>
		/// Takes 13 after EVENT_LIST, and the count runs on so RESULT at the end is 24.
		/// </summary>
		ADVENTURE_TEAM_PAGE,
		ConfigScreenPvP,
		Event,
		HOME_ADVENTURE,
		HOME_BETA,
		HOME_INVITATION,
		HOME_NEW,
		MatchSeekResult,
		ML06,
		PVP_LEAGUE,
		PVP_RESULT_PREVIOUS_SEASON,
		RESULT
	}
}
