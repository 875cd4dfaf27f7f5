using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerLeague
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerLeague : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerLeague() { }
        /// <summary>リーグ</summary>
        [ProtoMember(1)]
        public string name { get; set; }
     }
}
