using ProtoBuf;
using System.Collections.Generic;
namespace FOX3api
{
    /// <summary>
    /// ConfigMatchExperiences
    /// </summary>
    [ProtoContract]
    public class ConfigMatchExperiences : ConfigBaseLocalization
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigMatchExperiences() { }
        /// <summary>試合経験値の項目</summary>
        [ProtoMember(1)]
        public ConfigDefaultMatchExperience configDefaultMatchExperience { get; set; }
        /// <summary>試合経験値の項目</summary>
        [ProtoMember(2)]
        public List<ConfigMatchExperience> configMatchExperience { get; set; }
     }
}
