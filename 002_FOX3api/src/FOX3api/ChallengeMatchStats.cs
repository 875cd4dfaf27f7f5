/*
 * Four integer counters, a total count and three win tallies, each zero until set.
 */
namespace FOX3api
{
	public class ChallengeMatchStats : AbstractChangeableObject
	{
		public int count { get; set; }

		public int winMatches { get; set; }

		public int winMatchesBy3Diff { get; set; }

		public int winMatchesByShutout { get; set; }
	}
}
