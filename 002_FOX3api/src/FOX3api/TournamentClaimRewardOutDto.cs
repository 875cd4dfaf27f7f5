/*
 * Adds a PlayersAndItemsReward to SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class TournamentClaimRewardOutDto : SingleFoxUserOutDto
	{
		public PlayersAndItemsReward rewards { get; set; }
	}
}
