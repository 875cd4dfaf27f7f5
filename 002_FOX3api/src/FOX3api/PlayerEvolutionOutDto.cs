/*
 * Adds consumedTp, a success flag, the trained Player and a newStageRecordByAchievementId integer
 * map to SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PlayerEvolutionOutDto : SingleFoxUserOutDto
	{
		public int consumedTp { get; set; }

		// promotion success or failure
		public bool success { get; set; }

		public Player trainedPlayer { get; set; }

		public Dictionary<int, int> newStageRecordByAchievementId { get; set; }
	}
}
