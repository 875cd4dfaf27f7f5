using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerPosition
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerPosition : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerPosition() { }
        /// <summary>ポジション</summary>
        [ProtoMember(1)]
        public float screenX { get; set; }
        /// <summary>ポジション</summary>
        [ProtoMember(2)]
        public float screenY { get; set; }
        /// <summary>ポジション</summary>
        [ProtoMember(3)]
        public int subGroupId { get; set; }
     }
}
