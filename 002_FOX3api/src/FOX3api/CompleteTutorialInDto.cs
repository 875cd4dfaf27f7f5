/*
 * Carries one ConfigTutorialType, tutorialType, plus the inherited eventsMd5.
 */
namespace FOX3api
{
	public class CompleteTutorialInDto : BaseInputDto
	{
		public ConfigTutorialType tutorialType { get; set; }
	}
}
