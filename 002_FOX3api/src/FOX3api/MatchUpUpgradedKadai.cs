/*
 * Inherits kadaiId and adds an xp amount and an achieved flag.
 */
namespace FOX3api
{
	public class MatchUpUpgradedKadai : MatchUpDroppedKadai
	{
		public bool achieved { get; set; }

		public int xp { get; set; }

		public MatchUpUpgradedKadai()
		{
		}
	}
}
