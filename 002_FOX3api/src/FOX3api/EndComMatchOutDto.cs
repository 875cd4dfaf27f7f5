/*
 * Extends SingleFoxUserOutDto with match results: a MatchReport, reward and firstWinReward,
 * droppedKadaiList, unlockedKadaiManagers ids, and an int per PresentType under presentSize.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class EndComMatchOutDto : SingleFoxUserOutDto
	{
		public List<DroppedKadai> droppedKadaiList { get; set; }

		public PlayersAndItemsReward firstWinReward { get; set; }

		public MatchReport matchReport { get; set; }

		public Dictionary<PresentType, int> presentSize { get; set; }

		public PlayersAndItemsReward reward { get; set; }

		public List<int> unlockedKadaiManagers { get; set; }
	}
}
