/*
 * Target teams SELF = 0, OPPONENT = 1, then FRIEND 2 and Sub 3.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigTargetTeam
	{
		SELF = 0,
		OPPONENT = 1,
		FRIEND,
		Sub
	}
}
