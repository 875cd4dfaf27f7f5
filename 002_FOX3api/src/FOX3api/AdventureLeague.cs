/*
 * Pairs id and leagueId with two AdventureProgress counters, achievements and wins.
 */
namespace FOX3api
{
	public class AdventureLeague
	{
		public AdventureProgress achievements { get; set; }

		public int id { get; set; }

		public int leagueId { get; set; }

		public AdventureProgress wins { get; set; }
	}
}
