/*
 * Conditions covering match results, goal margins, player, league, club, rarity and nationality
 * checks, team strength and timing, with explicit values 0 to 24; each _OR kind sits right after
 * its plain kind.
 */
namespace FOX3api
{
	public enum ConfigDivergenceConditionType
	{
		WIN=0,
		DRAW=1,
		LOSE=2,
		WIN_DRAW=3,
		DRAW_LOSE=4,
		NO_GOAL_LOST=5,
		WIN_WITH_GOAL_DIFF=6,
		PLAYER_AND=7,
		PLAYER_OR=8,
		FIFA_ID=9,
		LEAGUE=10,
		LEAGUE_OR=11,
		CLUB=12,
		CLUB_OR=13,
		GACHA_TICKET=14,
		PLAYER_RATING=15,
		RARITY=16,
		RARITY_OR=17,
		NATIONALITY=18,
		NATIONALITY_OR=19,
		TEAM_RATING=20,
		TEAM_OVERALL_POWER=21,
		OPEN_TIME=22,
		OPEN_PERIOD=23,
		CLEAR_STAGE=24,
		/// <summary>
		/// FollowCorp gets 25 after CLEAR_STAGE = 24, and the count runs on so RequiredUnit is 35.
		/// </summary>
		FollowCorp,
		FollowPlayer,
		FollowRegion,
		MinimumLevel,
		MinimumRankPoint,
		MinimumRarity,
		MissionClear,
		OpenUtcDayOfWeek,
		RequiredAbility,
		RequiredStory,
		RequiredUnit
	}
}
