/*
 * Training event kinds; the TP cost variants take 0 to 3, and the XP, skill, evolution and
 * limit-break boosts 4 to 9.
 */
namespace FOX3api
{
	public enum ConfigTrainingEventType
	{
		TP_COST=0,
		TP_COST_EVOLUTION=1,
		TP_COST_LIMITBREAK=2,
		TP_COST_REBIRTH=3,
		XP_UP=4,
		XP_BIGSUCCESS_UP=5,
		XP_SUPERSUCCESS_UP=6,
		SKILL_UP=7,
		EVOLUTION_UP=8,
		LIMITBREAK_SUPERSUCCESS_UP=9,
		/// <summary>
		/// Follows LIMITBREAK_SUPERSUCCESS_UP = 9 as 10; each later member adds one, so
		/// SINGLE_PLAYER ends at 19.
		/// </summary>
		EvolutionCost,
		LIMIT_BREAK,
		NORMAL,
		OVERALL_PLAYER,
		PLAYER,
		PLAYER_FOOD,
		PLAYER_FOOD_RANDOM,
		PLAYER_SERVITOR,
		PLYER_SPECIAL_ABILITY,
		SINGLE_PLAYER
	}
}
