/*
 * Event config extending ConfigEventMeta with a reward id for voting, plus a reward id, title and
 * message for a successful vote.
 */
namespace FOX3api
{
	public class ConfigTotoEvent : ConfigEventMeta
	{
        public int successVoteRewardId { get; set; }
        public string successVoteRewardMessage { get; set; }
        public string successVoteRewardTitle { get; set; }
        public int voteRewardId { get; set; }
    }
}
