/*
 * Foot values: LEFT = 0, RIGHT = 1, AMBIDEXTROUS = 2.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigPerformanceFoot
	{
		LEFT = 0,
		RIGHT = 1,
		AMBIDEXTROUS = 2
	}
}
