/*
 * Navi operators 0 to 9; BETWEEN, IN, EVEN and ODD follow the six plain comparisons.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigNaviOperatorType
	{
		LESS_THAN = 0,
		GREATER_THAN = 1,
		LESS_EQUAL = 2,
		GREATER_EQUAL = 3,
		NOT_EQUAL = 4,
		EQUAL = 5,
		BETWEEN = 6,
		IN = 7,
		EVEN = 8,
		ODD = 9
	}
}
