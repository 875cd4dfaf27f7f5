/*
 * Adds an eventId and a level to StartMatchInDto.
 */
namespace FOX3api
{
	public class StartMissionStageInDto : StartMatchInDto
	{
		public int eventId { get; set; }

		public int level { get; set; }
	}
}
