/*
 * Holds a league name and its minimum and maximum division numbers.
 */
namespace FOX3api
{
	public class PvpLeague
	{
		public int maxDivision { get; set; }

		public int minDivision { get; set; }

		public string leagueName { get; set; }
	}
}
