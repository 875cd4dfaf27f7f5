/*
 * Protobuf-net enum holding a single currency, COINS, with value 0.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigCurrencyType
	{
		COINS = 0
	}
}
