/*
 * Navi effect targets: NONE = 0, GAUGE = 1, SUBS_BUTTON = 2.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigNaviEffectTarget
	{
		NONE = 0,
		GAUGE = 1,
		SUBS_BUTTON = 2
	}
}
