/*
 * Distance bands SHORT, MEDIUM, LONG as 0 to 2, plus ALL = 3.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigPlayerParameterDistance
	{
		SHORT = 0,
		MEDIUM = 1,
		LONG = 2,
		ALL = 3
	}
}
