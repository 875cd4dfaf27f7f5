using ProtoBuf;
using System.Collections.Generic;
namespace FOX3api
{
    /// <summary>
    /// ConfigNaviCondition
    /// </summary>
    [ProtoContract]
    public class ConfigNaviCondition : ConfigBaseObject
    {        [ProtoMember(6)]
        public string conditString { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigNaviCondition() { }
        /// <summary>ナビゲータ条件</summary>
        [ProtoMember(1)]
        public ConfigNaviConditionType condition { get; set; }
        /// <summary>ナビゲータ条件</summary>
        [ProtoMember(2)]
        public string name { get; set; }
        /// <summary>ナビゲータ条件</summary>
        [ProtoMember(3)]
        public ConfigNaviOperatorType operatorType { get; set; }
        /// <summary>ナビゲータ条件</summary>
        [ProtoMember(4)]
        public string value { get; set; }
        /// <summary>ナビゲータ条件</summary>
        [ProtoMember(5)]
        public List<long> values { get; set; }
     }
}
