/*
 * Adds three things to PlayersAndItemsReward: a list of int item rewards, level-up info and a
 * point total.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class TournamentReward : PlayersAndItemsReward
	{
		public TournamentReward()
		{
		}

		public List<int> eventClearItemRewards
		{
			get;
			set;
		}

		public LevelUpInfo lvlUpInfo
		{
			get;
			set;
		}

		public int points
		{
			get;
			set;
		}
	}
}
