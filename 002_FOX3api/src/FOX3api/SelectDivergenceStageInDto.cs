/*
 * Extends GetDivergenceStatusInDto with a single stageId.
 */
namespace FOX3api
{
	public class SelectDivergenceStageInDto : GetDivergenceStatusInDto
	{
		public int stageId { get; set; }
	}
}
