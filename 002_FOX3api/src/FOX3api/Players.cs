/*
 * Holds a user's squad: players by inventory id, decks by id, current and away deck ids, deck and
 * inventory size limits, the kadai manager, assigned kadais and unlock data.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class Players : AbstractChangeableObject
	{
		public List<int> assignedKadaiIds { get; set; }

		public int awayTeamDeckId { get; set; }

		public int currentTeamDeckId { get; set; }

		public Dictionary<int, Deck> decks { get; set; }

		public KadaiManager kadaiManager { get; set; }

		public int maxDeckSize { get; set; }

		public int maxInventorySize { get; set; }

		public Dictionary<int, Player> playersByInventoryId { get; set; }

		public bool chemistryUnlocked { get; set; }

		public List<int> unlockedManagersId { get; set; }

		public Players()
		{
		}
	}
}
