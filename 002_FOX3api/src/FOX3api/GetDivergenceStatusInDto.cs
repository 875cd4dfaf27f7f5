/*
 * Adds a deckId to the fields of BaseEventInDto.
 */
namespace FOX3api
{
	public class GetDivergenceStatusInDto : BaseEventInDto
	{
		public int deckId { get; set; }
	}
}
