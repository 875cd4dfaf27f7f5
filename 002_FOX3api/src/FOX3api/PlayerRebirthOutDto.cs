/*
 * Adds a count, the targetPlayer and a newStageRecordByAchievementId integer map to
 * SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PlayerRebirthOutDto : SingleFoxUserOutDto
	{
		public int count { get; set; }

		public Player targetPlayer { get; set; }

		public Dictionary<int, int> newStageRecordByAchievementId { get; set; }
	}
}
