using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigMaxUser
    /// </summary>
    [ProtoContract]
    public class ConfigMaxUser : ConfigBaseObject
    {
        [ProtoMember(4)]
        public int warningAlertPresentBoxSize { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigMaxUser() { }
        /// <summary>デッキ最大値</summary>
        [ProtoMember(1)]
        public int maxDeckNumber { get; set; }
        /// <summary>所持数上限</summary>
        [ProtoMember(2)]
        public int maxInventorySize { get; set; }
        /// <summary>プレゼントボックス上限</summary>
        [ProtoMember(3)]
        public int maxPresentBoxSize { get; set; }
     }
}
