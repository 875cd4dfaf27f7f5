/*
 * Match kinds with explicit values up to CHALLENGE_MATCH = 10; the five unnumbered members take 11
 * to 15.
 */
namespace FOX3api
{
	public enum MatchType
	{
		NONE=0,
		QUEST=1,
		PVP=2,
		PVP_BATTLE_EVENT=3,
		FRIEND=4,
		SPECIAL_MATCH=5,
		MISSION=6,
		TOURNAMENT=7,
		GROUP_LEAGUE=8,
		DIVERGENCE_MATCH=9,
		CHALLENGE_MATCH=10,
		ADVENTURE_LEAGUE,
		adventureMatch,
		EXHIBITION_MATCH,
		exhibitionMatch,
		PROMOTION
	}
}
