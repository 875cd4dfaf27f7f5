/*
 * Protobuf-net contract for stamina recovery: a coin price and a recovery time in seconds per
 * stamina point.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigStamina
	{
		[ProtoMember(1)]
		public int numberOfCoinsRequiredToRecoverStamina { get; set; }

		[ProtoMember(2)]
		public int secondsToRecoverOneStamina { get; set; }
	}
}
