using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerPositionGroup
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerPositionGroup : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerPositionGroup() { }
        /// <summary>プレイヤーポジショングループ</summary>
        [ProtoMember(1)]
        public string name { get; set; }
        /// <summary>プレイヤーポジショングループ</summary>
        [ProtoMember(2)]
        public string shortName { get; set; }
     }
}
