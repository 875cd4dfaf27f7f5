/*
 * Adds a single scenarioId to DeckBaseInDto.
 */
namespace FOX3api
{
	public class SubstitutePlayersInDto : DeckBaseInDto
	{
		public int scenarioId { get; set; }
	}
}
