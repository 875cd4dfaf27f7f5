/*
 * Adds a stageId to the match, skip and tutorial fields of InteractiveMatchInDto.
 */
namespace FOX3api
{
	public class EndQuestStageInDto : InteractiveMatchInDto
	{
		public int stageId { get; set; }
	}
}
