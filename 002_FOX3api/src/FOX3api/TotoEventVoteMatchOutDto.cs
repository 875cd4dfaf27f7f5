/*
 * Adds a single ConfigItem rewardItem to SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class TotoEventVoteMatchOutDto : SingleFoxUserOutDto
	{
		public ConfigItem rewardItem { get; set; }
	}
}
