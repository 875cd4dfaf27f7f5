/*
 * Adds a single deckId to BaseEventInDto.
 */
namespace FOX3api
{
	public class TournamentStartMatchInDto : BaseEventInDto
	{
		public int deckId { get; set; }
	}
}
