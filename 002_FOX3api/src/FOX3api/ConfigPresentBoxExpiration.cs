using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPresentBoxExpiration
    /// </summary>
    [ProtoContract]
    public class ConfigPresentBoxExpiration : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPresentBoxExpiration() { }
        /// <summary>プレゼントボックス設定</summary>
        [ProtoMember(1)]
        public int expirationMin { get; set; }
        /// <summary>プレゼントボックス設定</summary>
        [ProtoMember(2)]
        public string message { get; set; }
        /// <summary>プレゼントボックス設定</summary>
        [ProtoMember(3)]
        public int targetId { get; set; }
        /// <summary>プレゼントボックス設定</summary>
        [ProtoMember(4)]
        public string title { get; set; }
        /// <summary>プレゼントボックス設定</summary>
        [ProtoMember(5)]
        public ConfigPresentBoxExpirationType type { get; set; }
     }
}
