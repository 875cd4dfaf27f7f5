/*
 * Adds five integer training results plus the trained Player to SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class PlayerTrainingOutDto : SingleFoxUserOutDto
	{
		public int degreeOfSuccess { get; set; }

		public int gainedXp { get; set; }

		public int inheritanceBonusXp { get; set; }

		public int levelUpCount { get; set; }
		public int skillLevelUpCount { get; set; }

		public Player trainedPlayer { get; set; }
	}
}
