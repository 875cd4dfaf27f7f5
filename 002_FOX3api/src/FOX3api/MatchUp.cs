/*
 * A player action extended with offensive and defensive kadai id lists, two success rates, the
 * outcome, and dropped or upgraded kadai results.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class MatchUp : PlayerAction
	{
		public List<int> defKadaiIds { get; set; }

		public int kadaiSuccessRate { get; set; }

		public MatchUpDroppedKadai matchUpDroppedKadai { get; set; }

		/// <summary>
		/// Holds any number of upgraded kadais, while only one dropped kadai fits in the field
		/// above.
		/// </summary>
		public List<MatchUpUpgradedKadai> matchUpUpgradedKadais { get; set; }

		public List<int> offKadaiIds { get; set; }

		public Outcome outcome { get; set; }

		public int successRate { get; set; }

		public MatchUp()
		{
		}
	}
}
