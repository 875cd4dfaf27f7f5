/*
 * Quantities a navi condition can test, from level, grade and rank to stamina, counts, dates,
 * times and match sections, with explicit values 0 to 20.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigNaviConditionType
	{
		LVL = 0,
		CLUB_GRADE = 1,
		PVP_RANK = 2,
		NUM_REG_MATCH_TICKET = 3,
		CLUB_STAMINA = 4,
		NUM_DAY_JOIN = 5,
		NUM_UNCHECKED_PRESENT = 6,
		DIV_STAT = 7,
		COACH_CONTACTOR = 8,
		NUM_PLAYER = 9,
		NUM_PLAYER_CAPACITY = 10,
		POTENTIAL_RATING = 11,
		CLAIM_ITEM_EXPIRATION = 12,
		USE_ITEM_EXPIRATION = 13,
		CLUB_STAMINA_PERCENT = 14,
		DAY_OF_WEEK = 15,
		MINUTES_OF_DAY = 16,
		IS_NEW_EVENT = 17,
		DATE = 18,
		MATCH_TRANSITION_SECTION = 19,
		TURN_SECTION = 20,
		/// <summary>
		/// Takes 21 after TURN_SECTION = 20, so TUTORIAL_STEP is 22.
		/// </summary>
		ConfigNaviConditionTypeMatchTutorial,
		TUTORIAL_STEP
	}
}
