/*
 * Plain settable data for one match: each side's score, penalty score and deck power, plus the
 * home deck id, a resume flag, a choice reward total and string-encoded inputs.
 */
namespace FOX3api
{
	public class Match
	{
		public int awayDeckPower { get; set; }

		public int awayPkScore { get; set; }

		public int awayScore { get; set; }

		public string choiceHistoryString { get; set; }

		public int choiceRewardTotal { get; set; }

		public int homeDeckId { get; set; }

		public int homeDeckPower { get; set; }

		public int homePkScore { get; set; }

		public int homeScore { get; set; }

		public bool resume { get; set; }

		public string roleChangesInput { get; set; }

		public string substitutionInputs { get; set; }

		public Match()
		{
		}
	}
}
