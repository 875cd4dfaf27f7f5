/*
 * Increase targets for protobuf-net; going_home_max_size takes 2 after EXPAND_CARD_INVENTORY = 1.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigIncreaseAttributeType
	{
		EXPAND_DECK = 0,
		EXPAND_CARD_INVENTORY = 1,
		going_home_max_size
	}
}
