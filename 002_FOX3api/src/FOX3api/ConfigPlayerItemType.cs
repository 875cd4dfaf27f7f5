/*
 * Player item kinds for protobuf-net; PLAYER is 0 and the five coach items take 1 to 5.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigPlayerItemType
	{
		PLAYER = 0,
		EXP_COACH = 1,
		SKILL_COACH = 2,
		LIMIT_COACH = 3,
		LVMAX_COACH = 4,
		EVOLV_COACH = 5,
		/// <summary>
		/// Continues from EVOLV_COACH = 5 as 6, so COACH_PLAYER ends at 11.
		/// </summary>
		COACH_BOOST_12,
		COACH_BOOST_6,
		COACH_BOOST_ATK,
		COACH_BOOST_DEF,
		COACH_BOOST_GK,
		COACH_PLAYER
	}
}
