using ProtoBuf;
using System.Collections.Generic;
namespace FOX3api
{
    /// <summary>
    /// ConfigPvp
    /// </summary>
    [ProtoContract]
    public class ConfigPvp : ConfigBaseMatch
    {        [ProtoMember(7)]
        public List<ConfigPvpOpponentLevel> configPvpOpponentLevel { get; set; }

        [ProtoMember(8)]
        public List<ConfigPvpWinStreakBonus> configPvpWinStreakBonus { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPvp() { }
        /// <summary>PvPリーグ定義</summary>
        [ProtoMember(1)]
        public List<ConfigPvpLeagueDefinition> configPvpLeagueDefinition { get; set; }
        /// <summary>PvPリーグディビジョン</summary>
        [ProtoMember(2)]
        public List<ConfigPvpLeagueDivision> configPvpLeagueDivision { get; set; }
        /// <summary>PvPランキングデータ</summary>
        [ProtoMember(3)]
        public List<ConfigPvpRankingTable> configPvpRankingTable { get; set; }
        /// <summary>PvPシーズン情報</summary>
        [ProtoMember(4)]
        public List<ConfigPvpSeason> configPvpSeason { get; set; }
        /// <summary>PvPスタジアム設定</summary>
        [ProtoMember(5)]
        public List<ConfigPvpStadium> configPvpStadium { get; set; }
        /// <summary>PvP固定設定</summary>
        [ProtoMember(6)]
        public ConfigPvpStatic configPvpStatic { get; set; }
     }
}
