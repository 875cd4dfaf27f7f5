/*
 * Adds deckId, deckName, the awayTeamDeck and currentTeamDeck flags, and an OptimizationType.
 */
namespace FOX3api
{
	public class DeckChangeInDto : DeckBaseInDto
	{
		public bool awayTeamDeck { get; set; }

		public bool currentTeamDeck { get; set; }

		public int deckId { get; set; }

		public string deckName { get; set; }

		public OptimizationType type { get; set; }
	}
}
