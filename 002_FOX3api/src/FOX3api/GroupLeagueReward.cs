/*
 * Reward for group league play with level-up info. For each of match clear, group clear and event
 * clear it gives item ids, player rewards and overflow presents.
 */
using System.Collections.Generic;

namespace FOX3api 
{
	public class GroupLeagueReward : BaseReward 
	{
		public List<int> eventClearItemRewards { get; set; }
		public List<PresentedItem> eventClearOverflowPresents { get; set; }
		public List<PlayerReturnType> eventClearPlayerRewards { get; set; }
		public List<int> groupClearItemRewards { get; set; }
		public List<PresentedItem> groupClearOverflowPresents { get; set; }
		public List<PlayerReturnType> groupClearPlayerRewards { get; set; }
		public LevelUpInfo lvlUpInfo { get; set; }
		public List<int> matchClearItemRewards { get; set; }
		public List<PresentedItem> matchClearOverflowPresents { get; set; }
		public List<PlayerReturnType> matchClearPlayerRewards { get; set; }
	}
}
