/*
 * Challenge end reward config pairing an item id with a condition type and condition count.
 */
namespace FOX3api
{
    public class ConfigChallengeEndReward : ConfigBaseObject
    {
        public int conditionCount { get; set; }

        public ChallengeEndRewardConditionType conditionType { get; set; }

        public int itemId { get; set; }
    }
}
