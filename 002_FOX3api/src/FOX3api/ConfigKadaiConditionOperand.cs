/*
 * Condition operand for protobuf-net: SELF = 0, the default, or OPPONENT = 1.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigKadaiConditionOperand
	{
		SELF = 0,
		OPPONENT = 1
	}
}
