/*
 * A reward that lists player returns, item ids and presented items on top of the base reward.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class PlayersAndItemsReward : BaseReward
	{
		public List<PlayerReturnType> configPlayerIds { get; set; }

		public List<int> items { get; set; }

		public List<PresentedItem> presents { get; set; }

		public PlayersAndItemsReward()
		{
		}
	}
}
