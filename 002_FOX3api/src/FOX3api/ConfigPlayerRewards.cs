using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerRewards
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerRewards : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerRewards() { }
        /// <summary>プレイヤー報酬</summary>
        [ProtoMember(1)]
        public int dropTable1Id { get; set; }
        /// <summary>プレイヤー報酬</summary>
        [ProtoMember(2)]
        public int dropTable1Probability { get; set; }
        /// <summary>プレイヤー報酬</summary>
        [ProtoMember(3)]
        public int dropTable2Id { get; set; }
        /// <summary>プレイヤー報酬</summary>
        [ProtoMember(4)]
        public int dropTable2Probability { get; set; }
        /// <summary>プレイヤー報酬</summary>
        [ProtoMember(5)]
        public int dropTable3Id { get; set; }
        /// <summary>プレイヤー報酬</summary>
        [ProtoMember(6)]
        public int dropTable3Probability { get; set; }
        /// <summary>プレイヤー報酬</summary>
        [ProtoMember(7)]
        public int maxCards { get; set; }
        /// <summary>プレイヤー報酬</summary>
        [ProtoMember(8)]
        public int minCards { get; set; }
     }
}
