using ProtoBuf;
using System.Collections.Generic;
namespace FOX3api
{
    /// <summary>
    /// ConfigNavigators
    /// </summary>
    [ProtoContract]
    public class ConfigNavigators : ConfigBaseLocalization
    {        [ProtoMember(3)]
        public List<ConfigNaviPlayerBio> configNaviPlayerBio { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigNavigators() { }
        /// <summary>ナビゲータ条件</summary>
        [ProtoMember(1)]
        public List<ConfigNaviCondition> configNaviCondition { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(2)]
        public List<ConfigNavigatorDetail> configNavigatorDetail { get; set; }
     }
}
