using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPersonalSkill
    /// </summary>
    [ProtoContract]
    public class ConfigPersonalSkill : ConfigBaseObject2
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPersonalSkill() { }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(1)]
        public string activateCondition { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(2)]
        public string description { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(3)]
        public ConfigSkillEffectType effectType { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(4)]
        public bool isBallRequired { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(5)]
        public bool isForDefense { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(6)]
        public bool isForOffense { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(7)]
        public bool isMatchUp { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(8)]
        public float maxEffectValue { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(9)]
        public int maxLevel { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(10)]
        public float maxProbability { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(11)]
        public float minEffectValue { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(12)]
        public float minProbability { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(13)]
        public string rank { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(14)]
        public int stamina { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(15)]
        public ConfigSkillTargetAreaType targetArea { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(16)]
        public int targetId { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(17)]
        public ConfigSkillParameterType targetParameter { get; set; }
        /// <summary>パーソナルスキル</summary>
        [ProtoMember(18)]
        public ConfigSkillTargetPlayerType targetPlayer { get; set; }
     }
}
