/*
 * Manager kinds 0 to 8; PASS through PHYSICAL carry the same values as in
 * ConfigPlayerPrimaryParameter.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum KadaiManagerType
	{
		PASS = 0,
		DRIBBLE = 1,
		SHOOT = 2,
		DEFENSE = 3,
		PHYSICAL = 4,
		COMBINATION = 5,
		POTENTIAL = 6,
		SPECIAL = 7,
		LEGEND = 8
	}
}
