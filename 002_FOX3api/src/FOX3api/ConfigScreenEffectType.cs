/*
 * Screen overlays from NONE = 0 to CONFETTI = 5; BROWN_FIREWORDS follows as 6.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigScreenEffectType
	{
		NONE = 0,
		SNOW = 1,
		SAKURA = 2,
		MOMIZI = 3,
		RAIN = 4,
		CONFETTI = 5,
		BROWN_FIREWORDS
	}
}
