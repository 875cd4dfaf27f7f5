/*
 * Input DTO with a Match, a SkipType and a tutorial flag; EndQuestStageInDto extends it.
 */
namespace FOX3api
{
	public class InteractiveMatchInDto : BaseInputDto
	{
		public bool isTutorial { get; set; }

		public Match match { get; set; }

		public SkipType skip { get; set; }
	}
}
