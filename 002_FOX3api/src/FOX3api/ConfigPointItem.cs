using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPointItem
    /// </summary>
    [ProtoContract]
    public class ConfigPointItem : ConfigItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPointItem() { }
        /// <summary>ポイント</summary>
        [ProtoMember(1)]
        public ConfigPoint type { get; set; }
     }
}
