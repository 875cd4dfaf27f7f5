/*
 * Generic holder that pairs a MatchReport and LevelUpInfo with a reward of whatever type R the
 * user chooses.
 */
namespace FOX3api
{
	public class AbstractMatchReport<R>
	{
		public LevelUpInfo levelUpInfo { get; set; }

		public MatchReport matchReport { get; set; }

		public R reward { get; set; }
	}
}
