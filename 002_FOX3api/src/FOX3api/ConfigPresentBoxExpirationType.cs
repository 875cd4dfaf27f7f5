/*
 * Sources keyed for present box expiration, from GACHA = 0 to DIVERGENCE_MATCH = 10; the quest
 * rewards span division, stage, area and world at 2 to 5.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigPresentBoxExpirationType
	{
		GACHA = 0,
		GACHA_OMAKE = 1,
		QUEST_DIVISION_REWARD = 2,
		QUEST_STAGE_REWARD = 3,
		QUEST_AREA_REWARD = 4,
		QUEST_WORLD_REWARD = 5,
		PVP_RANK_REWARD = 6,
		PVP_JOIN_REWARD = 7,
		SPECIAL_MATCH = 8,
		MISSION = 9,
		DIVERGENCE_MATCH = 10
	}
}
