/*
 * Forward destinations for protobuf-net: NONE plus five numbered slots each for HOME, MATCH,
 * PLAYER, TEAM and SHOP, valued 0 to 25, so slot n of a group is its _1 value plus n minus one.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigForwardToType
	{
		NONE = 0,
		HOME_1 = 1,
		HOME_2 = 2,
		HOME_3 = 3,
		HOME_4 = 4,
		HOME_5 = 5,
		MATCH_1 = 6,
		MATCH_2 = 7,
		MATCH_3 = 8,
		MATCH_4 = 9,
		MATCH_5 = 10,
		PLAYER_1 = 11,
		PLAYER_2 = 12,
		PLAYER_3 = 13,
		PLAYER_4 = 14,
		PLAYER_5 = 15,
		TEAM_1 = 16,
		TEAM_2 = 17,
		TEAM_3 = 18,
		TEAM_4 = 19,
		TEAM_5 = 20,
		SHOP_1 = 21,
		SHOP_2 = 22,
		SHOP_3 = 23,
		SHOP_4 = 24,
		SHOP_5 = 25,
		/// <summary>
		/// Achievement follows SHOP_5 = 25, so it is 26 and each later screen adds one, ending with
		/// TeamDeckPlayerChange at 50.
		/// </summary>
		Achievement,
		Adventure,
		Event,
		EventPvP,
		Exhibition,
		Home,
		HowToPlay,
		Inventory,
		PlayerEvolution,
		PlayerRebirth,
		PlayerTraining,
		PlayerTransfer,
		PlayerTransferMarket,
		PresentBox,
		PvP,
		ShopCoin,
		ShopGachaFree,
		ShopItem,
		ShopPointExchange,
		ShopRoot,
		TeamDeck,
		TeamDeckBenchChange,
		TeamDeckHeadCoach,
		TeamDeckHeadCoachChange,
		TeamDeckPlayerChange
	}
}
