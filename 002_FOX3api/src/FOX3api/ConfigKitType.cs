/*
 * Three kit kinds: HOME = 0, AWAY = 1, GOALIE_HOME = 2.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigKitType
	{
		HOME = 0,
		AWAY = 1,
		GOALIE_HOME = 2
	}
}
