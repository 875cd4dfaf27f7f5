/*
 * Effect durations: WHOLE_MATCH 0, ONE_PHASE 1, ATTACK_PHASE 2, DEFENSE_PHASE 3.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigEffectDuration
	{
		WHOLE_MATCH = 0,
		ONE_PHASE = 1,
		ATTACK_PHASE = 2,
		DEFENSE_PHASE = 3
	}
}
