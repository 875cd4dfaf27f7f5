/*
 * Adds rewards, PlayersAndItemsReward values keyed by int.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class TransferPointsOutDto : SingleFoxUserOutDto
	{
		public Dictionary<int, PlayersAndItemsReward> rewards { get; set; }
	}
}
