/*
 * Ranking entry extended with the captain's id, level, rarity, skill level, limit breaks and
 * stats, plus deck stats, league and PvP division ids, points and a client id.
 */
namespace FOX3api {
	public class DetailedRankingData : RankingData  {
		public int captLimitBreaks { get; set; }
		public int captSkillLvl { get; set; }
		public PlayerStats captStats { get; set; }
		public int captainId { get; set; }
		public int captainLevel { get; set; }
		public int captainRarity { get; set; }
		public PlayerStats deckStats { get; set; }
		public int leagueId { get; set; }
		public SimplePlayer captain { get; set; }
		public string clientId { get; set; }
		public int points { get; set; }
		public int pvpDivisionId { get; set; }
	}
}
