/*
 * Recovery kinds; GIRI_GIRI_RECOVERY and special follow CHALLENGE_TICKETS = 1 as 2 and 3.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigRecoveryType
	{
		STAMINA = 0,
		CHALLENGE_TICKETS = 1,
		GIRI_GIRI_RECOVERY,
		special
	}
}
