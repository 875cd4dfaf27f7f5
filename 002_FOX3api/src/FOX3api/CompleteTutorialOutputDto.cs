/*
 * Adds tutorialRewards, a PlayersAndItemsReward, to SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class CompleteTutorialOutputDto : SingleFoxUserOutDto
	{
		public PlayersAndItemsReward tutorialRewards { get; set; }
	}
}
