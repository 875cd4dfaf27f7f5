using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerTableReward
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerTableReward : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerTableReward() { }
        /// <summary>プレイヤードロップテーブル</summary>
        [ProtoMember(1)]
        public int level { get; set; }
        /// <summary>プレイヤードロップテーブル</summary>
        [ProtoMember(2)]
        public int limitBreak { get; set; }
        /// <summary>プレイヤードロップテーブル</summary>
        [ProtoMember(3)]
        public int playerId { get; set; }
        /// <summary>プレイヤードロップテーブル</summary>
        [ProtoMember(4)]
        public int rarity { get; set; }
        /// <summary>プレイヤードロップテーブル</summary>
        [ProtoMember(5)]
        public int skillLevel { get; set; }
        /// <summary>プレイヤードロップテーブル</summary>
        [ProtoMember(6)]
        public int weight { get; set; }
     }
}
