/*
 * Division standing with current points, win, draw and loss counts, and remaining matches. It also
 * holds the point thresholds for promotion and demotion.
 */
namespace FOX3api
{
	public class DivisionStats
	{
		public int currentPoints { get; set; }
		public int draw { get; set; }
		public int lost { get; set; }
		public int maxPointsToDemote { get; set; }
		public int minPointsToPromote { get; set; }
		public int remainingMatches { get; set; }
		public int win { get; set; }
	}
}
