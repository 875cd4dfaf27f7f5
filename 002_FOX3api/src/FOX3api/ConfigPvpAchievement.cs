/*
 * One PvP achievement rule. It holds a ConfigPvpAchievementConditionType with an integer condition
 * value, a special-condition flag and a description. It also holds two reward table ids named for
 * when the condition is cleared, one for items and one for players.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigPvpAchievement : IConfigBaseObject
    {
        public ConfigPvpAchievement() {}
        
        private int _conditionClearedRewardItemTableId = default(int);
        public int conditionClearedRewardItemTableId
        {
            get { return _conditionClearedRewardItemTableId; }
            set { _conditionClearedRewardItemTableId = value; }
        }
        private int _conditionClearedRewardPlayerTableId = default(int);
        public int conditionClearedRewardPlayerTableId
        {
            get { return _conditionClearedRewardPlayerTableId; }
            set { _conditionClearedRewardPlayerTableId = value; }
        }
        /// <summary>
        /// conditionValue only has meaning together with conditionType. This class interprets
        /// neither, so the same number can mean different things for different types.
        /// </summary>
        private ConfigPvpAchievementConditionType _conditionType = default(ConfigPvpAchievementConditionType);
        public ConfigPvpAchievementConditionType conditionType
        {
            get { return _conditionType; }
            set { _conditionType = value; }
        }
        private int _conditionValue = default(int);
        public int conditionValue
        {
            get { return _conditionValue; }
            set { _conditionValue = value; }
        }
        private string _description;
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        private int _id = default(int);
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// False by default. The flag is stored alongside the condition but does not change it
        /// here.
        /// </summary>
        private bool _specialCondition = default(bool);
        public bool specialCondition
        {
            get { return _specialCondition; }
            set { _specialCondition = value; }
        }
  
    }
  
}
