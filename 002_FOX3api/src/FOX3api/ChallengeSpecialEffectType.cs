/*
 * Effect kinds for a protobuf-net contract; the first seven carry fixed values 0 to 6.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ChallengeSpecialEffectType
	{
		XP_TRAIN_AND_MATCH = 0,
		STAMINA_CONSUMPTION = 1,
		ACCIDENT_RATE_HALF = 2,
		ACCIDENT_RATE_ZERO = 3,
		GUARANTEED_EXCELLENT = 4,
		FULL_STAMINA_RECOVERY = 5,
		EXTEND_TURN = 6,
		/// <summary>
		/// DAY follows EXTEND_TURN = 6, so it is 7 and STM ends at 13.
		/// </summary>
		DAY,
		DEF,
		HP,
		PAS,
		SHO,
		SPD,
		STM
	}
}
