/*
 * One season's summary: number, division, rank, points and SeasonResult.
 */
namespace FOX3api
{
	public class PvpSeasonSummary
	{
		public int division { get; set; }

		public int points { get; set; }

		public int rank { get; set; }

		public int seasonNumber { get; set; }

		public SeasonResult seasonResult { get; set; }
	}
}
