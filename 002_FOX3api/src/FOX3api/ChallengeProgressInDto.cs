/*
 * Carries an int storyId, plus the inherited eventsMd5.
 */
namespace FOX3api
{
	public class ChallengeProgressInDto : BaseInputDto
	{
		public int storyId { get; set; }
	}
}
