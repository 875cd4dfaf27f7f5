/*
 * Twenty-four event kinds, each with an explicit value from GACHA = 0 to ACHIEVEMENT = 23, so
 * inserting a member elsewhere does not renumber these.
 */
namespace FOX3api
{
	public enum ConfigEventType
	{
		GACHA=0,
		INFO=1,
		QUEST=2,
		CAMPAIGN=3,
		TECH=4,
		TRAINING=5,
		TRANSFER=6,
		SPECIAL_MATCH=7,
		TOTO=8,
		POINTS=9,
		POINTS_EXCHANGE=10,
		SHOP=11,
		SHOP_BUNDLE=12,
		GROUP_LEAGUE=13,
		TOURNAMENT=14,
		GANBARE=15,
		NOTICE=16,
		MISSION=17,
		SERIAL_CODE=18,
		DIVERGENCE_MATCH=19,
		PLAYER_BOOST=20,
		PLAYER_BONUS=21,
		KADAI_MANAGER=22,
		ACHIEVEMENT=23
	}
}
