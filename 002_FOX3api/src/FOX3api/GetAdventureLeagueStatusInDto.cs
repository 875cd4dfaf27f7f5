/*
 * Input DTO with an AdventureDifficulty and an integer id.
 */
namespace FOX3api
{
	public class GetAdventureLeagueStatusInDto : BaseInputDto
	{
		public AdventureDifficulty difficulty { get; set; }

		public int id { get; set; }
	}
}
