using ProtoBuf;
using System.Collections.Generic;
namespace FOX3api
{
    /// <summary>
    /// ConfigNavigatorDetail
    /// </summary>
    [ProtoContract]
    public class ConfigNavigatorDetail : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigNavigatorDetail() { }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(1)]
        public string action { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(2)]
        public string comment { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(3)]
        public string conditionIdCsv { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(4)]
        public List<int> conditionIds { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(5)]
        public ConfigDspLocationType dspLocation { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(6)]
        public ConfigNaviEffectTarget effectTarget { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(7)]
        public ConfigNaviEffectType effectType { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(8)]
        public ConfigForwardToType forwardTo { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(9)]
        public string image { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(10)]
        public int occurrence { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(11)]
        public int priority { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(12)]
        public int probability { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(13)]
        public ConfigScreenType screen { get; set; }
        /// <summary>ナビゲータ詳細</summary>
        [ProtoMember(14)]
        public string season { get; set; }
     }
}
