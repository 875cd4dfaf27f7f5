/*
 * Stadium choices; BRITISH, GERMANY and SPAIN follow the three generic ones as 3 to 5.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigStadium
	{
		GENERIC_GERMAN_SMALL_176 = 0,
		GENERIC_SPANISH_SEGUNDAA_MEDIUM_183 = 1,
		GENERIC_BRITISH_LARGE_194 = 2,
		BRITISH,
		GERMANY,
		SPAIN
	}
}
