/*
 * Adds one string, autoMatchToken, to SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class PvpPrepareAutoMatchOutDto : SingleFoxUserOutDto
	{
		public string autoMatchToken { get; set; }
	}
}
