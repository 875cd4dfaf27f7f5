/*
 * Protobuf bundle that holds each candy-rebirth config table as a list, along with the player
 * tactic tables and localized fields, so one message carries the whole rebirth configuration.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigCandyRebirth: IConfigTaggedBaseLocalization
    {
        [ProtoMember(1)]
        public List<ConfigCandyRebirthClassTitle> configCandyRebirthClassTitle { get; set; }

        [ProtoMember(2)]
        public List<ConfigCandyRebirthOvrBonus> configCandyRebirthOvrBonus { get; set; }

        [ProtoMember(3)]
        public List<ConfigCandyRebirthRequirement> configCandyRebirthRequirement { get; set; }

        [ProtoMember(4)]
        public List<ConfigCandyRebirthRarityTradeBonus> configCandyRebirthRarityTradeBonus { get; set; }

        [ProtoMember(5)]
        public List<ConfigCandyRebirthCondition> configCandyRebirthCondition { get; set; }

        [ProtoMember(6)]
        public List<ConfigPlayerTactic> configPlayerTactic { get; set; }

        [ProtoMember(7)]
        public List<ConfigPlayerTacticFallout> configPlayerTacticFallout { get; set; }

        /// <summary>
        /// Localized fields use tag 99, apart from the table tags 1 to 7, and every tag must stay
        /// fixed so that stored data can still be read.
        /// </summary>
        [ProtoMember(99)] 
        public List <ConfigLocalizedField> configLocalizedField { get; set; }
    }
}
