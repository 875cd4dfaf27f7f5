/*
 * Adds a settingsId and a storyId to BaseInputDto.
 */
namespace FOX3api
{
	public class RestChallengeInDto : BaseInputDto
	{
		public int settingsId { get; set; }

		public int storyId { get; set; }
	}
}
