/*
 * Adds a FriendlyMatchEndReport, friendlyReward, to the fields of SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class EndFriendlyMatchOutDto : SingleFoxUserOutDto
	{
		public FriendlyMatchEndReport friendlyReward { get; set; }
	}
}
