/*
 * Reward payload made of five integer amounts and two lists, eventPoints and overflowPresents.
 * Unset integers read as zero, but the lists stay null rather than empty unless assigned.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class BaseReward
	{
		public List<EventPoint> eventPoints { get; set; }

		public int experience { get; set; }

		public List<PresentedItem> overflowPresents { get; set; }
		public int playerExp { get; set; }

		public int scoutPoints { get; set; }

		public int soccerCoins { get; set; }

		public int trainingPoints { get; set; }
	}
}
