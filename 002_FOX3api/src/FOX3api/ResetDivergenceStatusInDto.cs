/*
 * Adds an integer deckId to BaseEventInDto.
 */
namespace FOX3api
{
	public class ResetDivergenceStatusInDto : BaseEventInDto
	{
		public int deckId { get; set; }
	}
}
