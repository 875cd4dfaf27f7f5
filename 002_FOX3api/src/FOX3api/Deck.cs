/*
 * Mutable deck state holding formation, tactic, captain, name and team rating. Per-player maps are
 * keyed by inventory id for positions, stat totals, bonuses and position coefficients.
 * PlayerInventoryIdsInDeck merges the starters and the substitutes into one list.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class Deck : AbstractChangeableObject {
		public int captainInvId { get; set; }
		public int deckId { get; set; }
		public PlayerStats deckStats { get; set; }
		public int formationId { get; set; }
		public Dictionary<int, PlayerStats> playerBonusEffectsByInvId { get; set; }
		public Dictionary<int, List<ConfigPlayerBonusEventType>> playerBonusTypesByInvId { get; set; }
		public Dictionary<int, PlayerStats> playerParamTotalsByInvId { get; set; }
		public Dictionary<int, float> playerPositionCoefficientsByInvId { get; set; }
		public Dictionary<int, int> playersInvIdToPositions { get; set; }
		public List<int> substitutesByInvId { get; set; }
		public ConfigTactic tactic { get; set; }
		public int teamRating { get; set; }
		public string deckName { get; set; }
		public OptimizationType optimizationType { get; set; }

		public List<int> PlayerInventoryIdsInDeck()
		{
			// Starters come from the keys of playersInvIdToPositions, in the dictionary's
			// enumeration order. Both collections must be non-null or the method throws.
			var ids = new List<int>(playersInvIdToPositions.Keys);
			// Substitutes are appended after the starters with no deduplication. For example,
			// positions {11:3, 12:5} and substitutes [20] give [11, 12, 20].
			ids.AddRange(substitutesByInvId);
			return ids;
		}
	}
}
