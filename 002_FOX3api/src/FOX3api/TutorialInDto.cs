/*
 * Holds a clientVersion string and an integer reachedTutorialStep.
 */
namespace FOX3api
{
	public class TutorialInDto : BaseInputDto
	{
		public string clientVersion { get; set; }
		public int reachedTutorialStep { get; set; }
	}
}
