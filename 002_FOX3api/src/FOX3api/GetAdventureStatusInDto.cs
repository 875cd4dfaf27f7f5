/*
 * Input DTO carrying only an AdventureDifficulty.
 */
namespace FOX3api
{
	public class GetAdventureStatusInDto : BaseInputDto
	{
		public AdventureDifficulty difficulty { get; set; }
	}
}
