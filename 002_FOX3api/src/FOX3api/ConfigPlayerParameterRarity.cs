using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerParameterRarity
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerParameterRarity : ConfigBaseObject
    {        [ProtoMember(5)]
        public float bonusCoeff { get; set; }

        [ProtoMember(6)]
        public string conditionIds { get; set; }

        [ProtoMember(7)]
        public ConfigBonusConditionType conditionType { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerParameterRarity() { }
        /// <summary>プレイヤーパラメータレアリティ</summary>
        [ProtoMember(1)]
        public string name { get; set; }
        /// <summary>プレイヤーパラメータレアリティ</summary>
        [ProtoMember(2)]
        public int reward { get; set; }
        /// <summary>プレイヤーパラメータレアリティ</summary>
        [ProtoMember(3)]
        public ConfigPlayerParameterValueType rewardType { get; set; }
        /// <summary>プレイヤーパラメータレアリティ</summary>
        [ProtoMember(4)]
        public string shortName { get; set; }
     }
}
