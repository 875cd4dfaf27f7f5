/*
 * Adds an eventId to StartQuestStageInDto, so it also inherits stageId, deckId and skipMatch.
 */
namespace FOX3api
{
	public class StartDivergenceMatchInDto : StartQuestStageInDto
	{
		public int eventId { get; set; }
	}
}
