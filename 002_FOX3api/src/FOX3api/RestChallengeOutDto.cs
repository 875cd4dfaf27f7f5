/*
 * Adds a turnSkipped flag, false unless set, to SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class RestChallengeOutDto : SingleFoxUserOutDto
	{
		public bool turnSkipped { get; set; }
	}
}
