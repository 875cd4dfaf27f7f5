/*
 * Adds two URL strings, an AdventureLeague with its AdventureStage list, forthcomingPlayers ids,
 * and two RewardsGroup-keyed maps, one to rewards and one to stage counts.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class GetAdventureLeagueStatusOutDto : SingleFoxUserOutDto
	{
		public string adventureClubUrl { get; set; }

		public string adventureLeagueUrl { get; set; }

		public List<int> forthcomingPlayers { get; set; }

		public AdventureLeague league { get; set; }

		public Dictionary<RewardsGroup, PlayersAndItemsReward> rewardsByDivision { get; set; }

		public List<AdventureStage> stages { get; set; }

		public Dictionary<RewardsGroup, int> stagesCountByDivision { get; set; }
	}
}
