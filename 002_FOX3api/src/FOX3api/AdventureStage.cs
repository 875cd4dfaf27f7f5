/*
 * One stage: its mini achievements, a cleared flag, an id, the opponent, the stamina it requires
 * and a rewards group.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class AdventureStage
	{
		public List<MiniAchievement> achievements { get; set; }

		public bool cleared { get; set; }

		public int id { get; set; }

		public PublicUser opponent { get; set; }

		public int requiredStamina { get; set; }

		public RewardsGroup rewardsGroup { get; set; }
	}
}
