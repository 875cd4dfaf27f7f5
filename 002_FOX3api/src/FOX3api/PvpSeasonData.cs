namespace FOX3api
{
	using System.Collections.Generic;

	/// <summary>
	/// Keyed by league id, matching PvpLeagueData.leagueId.
	/// </summary>
	public class PvpSeasonData : AbstractChangeableObject
	{
		public int globalRankingPoints { get; set; }

		public Dictionary<int, PvpLeagueData> leaguesData { get; set; }

		public PvpSeasonData()
		{
		}
	}
}
