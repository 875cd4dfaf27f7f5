/*
 * Mutable standing of one team in a group league: rank, points, name, win, draw and loss counts,
 * and goals scored and lost.
 */
namespace FOX3api 
{
	public class GroupLeagueRank : AbstractChangeableObject 
	{
		public int drawCount { get; set; }
		public int goalsLost { get; set; }
		public int goalsScored { get; set; }
		public int loseCount { get; set; }
		public string name { get; set; }
		public int points { get; set; }
		public int rank { get; set; }
		public int teamId { get; set; }
		public int winCount { get; set; }
	}
}
