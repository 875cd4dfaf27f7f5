/*
 * Adds a stageId to StartMatchInDto, and StartDivergenceMatchInDto builds on it.
 */
namespace FOX3api
{
	public class StartQuestStageInDto : StartMatchInDto
	{
		public int stageId { get; set; }
	}
}
