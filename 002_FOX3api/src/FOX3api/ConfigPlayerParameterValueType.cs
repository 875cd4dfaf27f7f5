/*
 * Value kinds FIXED = 0, PERCENT = 1, then two unnumbered members taking 2 and 3.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigPlayerParameterValueType
	{
		FIXED = 0,
		PERCENT = 1,
		ConfigPlayerParameterValueTypeCorrected,
		NonPrimParams
	}
}
