using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerNationality
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerNationality : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerNationality() { }
        /// <summary>国籍</summary>
        [ProtoMember(1)]
        public string name { get; set; }
     }
}
