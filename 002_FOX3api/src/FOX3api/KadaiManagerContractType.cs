/*
 * Contract kinds 0 to 2, then eight more from Expiration = 3 to VARIABLE_MATCHES = 10; NONE is 6,
 * not 0.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum KadaiManagerContractType
	{
		PERMANENT = 0,
		FIXED_PERIOD = 1,
		DURATION = 2,
		Expiration,
		InfiniteLock,
		MATCH,
		NONE,
		NUMBER_OF_MATCHES,
		ROLLING_PERIOD,
		TrialTimes,
		VARIABLE_MATCHES
	}
}
