/*
 * Scores for both sides from the user's view, with a flag for home play; MatchReport extends it.
 */
namespace FOX3api
{
	public class SimpleMatchResult : AbstractChangeableObject
	{
		public bool home { get; set; }

		public int opponentScore { get; set; }

		public int userScore { get; set; }

		public SimpleMatchResult()
		{
		}
	}
}
