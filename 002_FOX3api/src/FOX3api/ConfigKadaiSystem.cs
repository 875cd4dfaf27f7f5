/*
 * Collects the whole kadai configuration into one protobuf-net message: fifteen repeated fields,
 * each a list of records, and three single nested objects, configChallengePower, configKadaiXP and
 * configTutorialTrainingSteps. Each list element and each non-null object is written as a
 * length-delimited nested message under its tag. The class only holds these tables and does no
 * cross-checking between them, for example between manager messages and managers.
 */
using System.Collections.Generic;

namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKadaiSystem : FOX3api.ConfigBaseLocalization
    {
        /// <summary>
        /// A null or empty list writes nothing and reads back as null, so code reading any list
        /// here must allow for null; deserializing into an object whose list is already set appends
        /// to that list.
        /// </summary>
        private System.Collections.Generic.List<ConfigChallengeCoeff> _configChallengeCoeff;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"configChallengeCoeff", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigChallengeCoeff> configChallengeCoeff
        {
            get { return this._configChallengeCoeff; }
            set { this._configChallengeCoeff = value; }
        }
        /// <summary>
        /// The three single objects start as null and stay null when their field is absent from the
        /// data; a non-null object is written even when all its fields are zero, and it then reads
        /// back as a non-null object with zero fields.
        /// </summary>
        private ConfigChallengePower _configChallengePower = null;
        [ProtoBuf.ProtoMemberAttribute(2, IsRequired=false, Name=@"configChallengePower", DataFormat=ProtoBuf.DataFormat.Default)]
        public ConfigChallengePower configChallengePower
        {
            get { return this._configChallengePower; }
            set { this._configChallengePower = value; }
        }
        private System.Collections.Generic.List<ConfigChallengeSpecialEffect> _configChallengeSpecialEffect;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"configChallengeSpecialEffect", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigChallengeSpecialEffect> configChallengeSpecialEffect
        {
            get { return this._configChallengeSpecialEffect; }
            set { this._configChallengeSpecialEffect = value; }
        }
        private System.Collections.Generic.List<ConfigChallengeSpecialTurns> _configChallengeSpecialTurns;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"configChallengeSpecialTurns", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigChallengeSpecialTurns> configChallengeSpecialTurns
        {
            get { return this._configChallengeSpecialTurns; }
            set { this._configChallengeSpecialTurns = value; }
        }
        private System.Collections.Generic.List<ConfigChallengeStory> _configChallengeStory;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"configChallengeStory", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigChallengeStory> configChallengeStory
        {
            get { return this._configChallengeStory; }
            set { this._configChallengeStory = value; }
        }
        private System.Collections.Generic.List<ConfigChallengeSuccessCoeff> _configChallengeSuccessCoeff;
        [ProtoBuf.ProtoMemberAttribute(6, Name=@"configChallengeSuccessCoeff", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigChallengeSuccessCoeff> configChallengeSuccessCoeff
        {
            get { return this._configChallengeSuccessCoeff; }
            set { this._configChallengeSuccessCoeff = value; }
        }
        private System.Collections.Generic.List<ConfigGroupKadaiLimit> _configGroupKadaiLimit;
        [ProtoBuf.ProtoMemberAttribute(7, Name=@"configGroupKadaiLimit", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigGroupKadaiLimit> configGroupKadaiLimit
        {
            get { return this._configGroupKadaiLimit; }
            set { this._configGroupKadaiLimit = value; }
        }
        private System.Collections.Generic.List<ConfigKadaiCondition> _configKadaiCondition;
        [ProtoBuf.ProtoMemberAttribute(8, Name=@"configKadaiCondition", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKadaiCondition> configKadaiCondition
        {
            get { return this._configKadaiCondition; }
            set { this._configKadaiCondition = value; }
        }
        private System.Collections.Generic.List<ConfigKadaiFilter> _configKadaiFilter;
        [ProtoBuf.ProtoMemberAttribute(9, Name=@"configKadaiFilter", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKadaiFilter> configKadaiFilter
        {
            get { return this._configKadaiFilter; }
            set { this._configKadaiFilter = value; }
        }
        /// <summary>
        /// The item, manager, condition and filter lists are independent; their records refer to
        /// one another only through int fields such as kadaiManagerId, which this class does not
        /// resolve.
        /// </summary>
        private System.Collections.Generic.List<ConfigKadaiItem> _configKadaiItem;
        [ProtoBuf.ProtoMemberAttribute(10, Name=@"configKadaiItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKadaiItem> configKadaiItem
        {
            get { return this._configKadaiItem; }
            set { this._configKadaiItem = value; }
        }
        private System.Collections.Generic.List<ConfigKadaiItemRarity> _configKadaiItemRarity;
        [ProtoBuf.ProtoMemberAttribute(11, Name=@"configKadaiItemRarity", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKadaiItemRarity> configKadaiItemRarity
        {
            get { return this._configKadaiItemRarity; }
            set { this._configKadaiItemRarity = value; }
        }
        private System.Collections.Generic.List<ConfigKadaiManager> _configKadaiManager;
        [ProtoBuf.ProtoMemberAttribute(12, Name=@"configKadaiManager", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKadaiManager> configKadaiManager
        {
            get { return this._configKadaiManager; }
            set { this._configKadaiManager = value; }
        }
        /// <summary>
        /// Each element of this list is framed by key 13 × 8 + 2 = 106, which fits in a single
        /// byte, followed by the varint length of the element's bytes.
        /// </summary>
        private System.Collections.Generic.List<ConfigKadaiManagerMessage> _configKadaiManagerMessage;
        [ProtoBuf.ProtoMemberAttribute(13, Name=@"configKadaiManagerMessage", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKadaiManagerMessage> configKadaiManagerMessage
        {
            get { return this._configKadaiManagerMessage; }
            set { this._configKadaiManagerMessage = value; }
        }
        private System.Collections.Generic.List<ConfigKadaiManagerRarity> _configKadaiManagerRarity;
        [ProtoBuf.ProtoMemberAttribute(14, Name=@"configKadaiManagerRarity", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKadaiManagerRarity> configKadaiManagerRarity
        {
            get { return this._configKadaiManagerRarity; }
            set { this._configKadaiManagerRarity = value; }
        }
        /// <summary>
        /// ConfigKadaiXP has no base class, so it is written with just its own five int fields.
        /// </summary>
        private ConfigKadaiXP _configKadaiXP = null;
        [ProtoBuf.ProtoMemberAttribute(15, IsRequired=false, Name=@"configKadaiXP", DataFormat=ProtoBuf.DataFormat.Default)]
        public ConfigKadaiXP configKadaiXP
        {
            get { return this._configKadaiXP; }
            set { this._configKadaiXP = value; }
        }
        /// <summary>
        /// From tag 16 on, the list and object keys take two bytes, since 16 × 8 + 2 = 130 is over
        /// 127; each element here therefore costs one byte more framing than an element at tags 1
        /// to 15.
        /// </summary>
        private System.Collections.Generic.List<ConfigPlayerParameterRarity> _configPlayerParameterRarity;
        [ProtoBuf.ProtoMemberAttribute(16, Name=@"configPlayerParameterRarity", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigPlayerParameterRarity> configPlayerParameterRarity
        {
            get { return this._configPlayerParameterRarity; }
            set { this._configPlayerParameterRarity = value; }
        }
        private System.Collections.Generic.List<ConfigTrainingSettings> _configTrainingSettings;
        [ProtoBuf.ProtoMemberAttribute(17, Name=@"configTrainingSettings", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigTrainingSettings> configTrainingSettings
        {
            get { return this._configTrainingSettings; }
            set { this._configTrainingSettings = value; }
        }
        /// <summary>
        /// configTutorialTrainingSteps, at tag 18, is the last member; a new table should take tag
        /// 19.
        /// </summary>
        private ConfigTutorialTrainingSteps _configTutorialTrainingSteps = null;
        [ProtoBuf.ProtoMemberAttribute(18, IsRequired=false, Name=@"configTutorialTrainingSteps", DataFormat=ProtoBuf.DataFormat.Default)]
        public ConfigTutorialTrainingSteps configTutorialTrainingSteps
        {
            get { return this._configTutorialTrainingSteps; }
            set { this._configTutorialTrainingSteps = value; }
        }
    }
}
