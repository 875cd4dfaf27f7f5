/*
 * Adds a PublicUser opponent and a skippable flag to SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class GetAdventureOpponentOutDto : SingleFoxUserOutDto
	{
		public PublicUser opponent { get; set; }

		public bool skippable { get; set; }
	}
}
