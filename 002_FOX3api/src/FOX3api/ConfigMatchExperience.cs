using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigMatchExperience
    /// </summary>
    [ProtoContract]
    public class ConfigMatchExperience : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigMatchExperience() { }
        /// <summary>試合経験値の引き分け数</summary>
        [ProtoMember(1)]
        public int draw { get; set; }
        /// <summary>試合経験値のレベル</summary>
        [ProtoMember(2)]
        public int level { get; set; }
        /// <summary>試合経験値の負け数</summary>
        [ProtoMember(3)]
        public int loss { get; set; }
        /// <summary>試合経験値の試合種別</summary>
        [ProtoMember(4)]
        public string matchType { get; set; }
        /// <summary>試合経験値の勝ち数</summary>
        [ProtoMember(5)]
        public int win { get; set; }
     }
}
