/*
 * Adds matchId and storyId to InteractiveMatchInDto.
 */
namespace FOX3api
{
	public class EndExhibitionMatchInDto : InteractiveMatchInDto
	{
		public int matchId { get; set; }

		public int storyId { get; set; }
	}
}
