/*
 * Input DTO carrying only a deck id.
 */
namespace FOX3api
{
	public class GetQuestStatusInDto : BaseInputDto
	{
		public int deckId { get; set; }
	}
}
