using ProtoBuf;
using System.Collections.Generic;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayers
    /// </summary>
    [ProtoContract]
    public class ConfigPlayers : ConfigBaseLocalization
    {        [ProtoMember(5)]
        public List<ConfigSelectionInfo> configSelectionInfo { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayers() { }
        /// <summary>プレイヤーマスタ</summary>
        [ProtoMember(1)]
        public List<ConfigPlayer> configPlayer { get; set; }
        /// <summary>プレイヤーマスタ</summary>
        [ProtoMember(2)]
        public List<ConfigPlayerLeague> configPlayerLeague { get; set; }
        /// <summary>プレイヤーマスタ</summary>
        [ProtoMember(3)]
        public List<ConfigPlayerNationality> configPlayerNationality { get; set; }
        /// <summary>プレイヤーマスタ</summary>
        [ProtoMember(4)]
        public List<ConfigPlayerTeam> configPlayerTeam { get; set; }
     }
}
