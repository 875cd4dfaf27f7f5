using ProtoBuf;

namespace FOX3api
{
	/// <summary>
	/// PLAYER is 0, and the coach items take 1 to 5.
	/// </summary>
	[ProtoContract()]
	public enum ConfigPlayerItemType
	{
		PLAYER = 0,
		EXP_COACH = 1,
		SKILL_COACH = 2,
		LIMIT_COACH = 3,
		LVMAX_COACH = 4,
		EVOLV_COACH = 5
	}
}
