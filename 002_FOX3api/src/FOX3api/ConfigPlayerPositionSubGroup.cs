using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerPositionSubGroup
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerPositionSubGroup : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerPositionSubGroup() { }
        /// <summary>プレイヤーポジションサブグループ</summary>
        [ProtoMember(1)]
        public int groupId { get; set; }
        /// <summary>プレイヤーポジションサブグループ</summary>
        [ProtoMember(2)]
        public string name { get; set; }
        /// <summary>プレイヤーポジションサブグループ</summary>
        [ProtoMember(3)]
        public string shortName { get; set; }
     }
}
