using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerItem
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerItem : ConfigItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerItem() { }
        /// <summary>プレイヤーアイテム</summary>
        [ProtoMember(1)]
        public int breakLevel { get; set; }
        /// <summary>プレイヤーアイテム</summary>
        [ProtoMember(2)]
        public int level { get; set; }
        /// <summary>プレイヤーアイテム</summary>
        [ProtoMember(3)]
        public int rarity { get; set; }
        /// <summary>プレイヤーアイテム</summary>
        [ProtoMember(4)]
        public int skillLevel { get; set; }
        /// <summary>プレイヤーアイテム</summary>
        [ProtoMember(5)]
        public int typeId { get; set; }
     }
}
