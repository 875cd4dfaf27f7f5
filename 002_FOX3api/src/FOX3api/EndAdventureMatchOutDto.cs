/*
 * Extends EndComMatchOutDto with adventure results: mini achievements and their rewards, clear
 * rewards per Tier, difficulty, leagueId and matchId. It also holds flags for difficulty, division
 * and league cleared and for unlockedEventsFeature. Here division is a RewardsGroup, not an id.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class EndAdventureMatchOutDto : EndComMatchOutDto
	{
		public List<MiniAchievement> achievements { get; set; }

		public Dictionary<Tier, PlayersAndItemsReward> clearRewards { get; set; }

		public AdventureDifficulty difficulty { get; set; }

		public bool difficultyCleared { get; set; }

		public RewardsGroup division { get; set; }

		public bool divisionCleared { get; set; }

		public bool leagueCleared { get; set; }

		public int leagueId { get; set; }

		public int matchId { get; set; }

		public PlayersAndItemsReward miniAchievementRewards { get; set; }

		public bool unlockedEventsFeature { get; set; }
	}
}
