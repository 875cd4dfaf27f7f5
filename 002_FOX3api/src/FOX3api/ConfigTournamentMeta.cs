/*
 * Count-limited tournament config with win counts for promotion, draw and drop, and XP per
 * opponent level for wins and losses. It also sets a PK round cap and holds four stage names.
 */
namespace FOX3api
{
 	public class ConfigTournamentMeta : ConfigCountLimitedEvent
	{
		public int drawOnWins { get; set; }
		public int dropOnWins { get; set; }
		public int loseXpPerOpponentLvl { get; set; }
		public int maxPkRounds { get; set; }
		/// <summary>
		/// Reward table ids in this type are strings, while the other settings are ints.
		/// </summary>
		public string pointsRewardTableId { get; set; }
		public int promoteOnWins { get; set; }
		public string rankingRewardTableId { get; set; }
		public string stage1Name { get; set; }
		public string stage2Name { get; set; }
		public string stage3Name { get; set; }
		public string stage4Name { get; set; }
		public string totalPointsRewardTableId { get; set; }
		public int winXpPerOpponentLvl { get; set; }
	}
}
