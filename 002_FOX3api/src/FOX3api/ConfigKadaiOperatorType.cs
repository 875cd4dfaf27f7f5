/*
 * Six comparison operators plus INCLUDED_IN, numbered 0 to 6.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigKadaiOperatorType
	{
		LESS_THAN = 0,
		GREATER_THAN = 1,
		LESS_EQUAL = 2,
		GREATER_EQUAL = 3,
		NOT_EQUAL = 4,
		EQUAL = 5,
		INCLUDED_IN = 6
	}
}
