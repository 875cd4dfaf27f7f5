/*
 * Stadium environments MATCH = 0, PRACTICE = 1, then HOME 2 and SPORTS 3.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigStadiumEnvironment
	{
		MATCH = 0,
		PRACTICE = 1,
		HOME,
		SPORTS
	}
}
