/*
 * Adds a matchId, a storyId and a turn number to StartMatchInDto.
 */
namespace FOX3api
{
	public class StartExhibitionMatchInDto : StartMatchInDto
	{
		public int matchId { get; set; }

		public int storyId { get; set; }

		public int turn { get; set; }
	}
}
