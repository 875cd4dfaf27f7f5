/*
 * Two arithmetic operators in a protobuf-net contract: ADD = 0, SUBTRACT = 1.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigKadaiArithmeticOperator
	{
		ADD = 0,
		SUBTRACT = 1
	}
}
