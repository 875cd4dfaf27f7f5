/*
 * Bundles thirteen item-related lists into one protobuf-net message, one repeated field per list
 * under tags 1 to 13, with each element written as its own nested message. A null or empty list
 * writes nothing, so after a round trip either comes back as null, and code reading these
 * properties must allow for null. Deserializing into an object whose list is already set appends
 * to that list instead of replacing it.
 */
using System.Collections.Generic;

namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigItems : FOX3api.ConfigBaseLocalization
    {
        /// <summary>
        /// Elements of ConfigItem subtypes, such as ConfigClubEmblemItem here, carry ConfigItem's
        /// amount and strings plus their own fields, which are nested under ConfigItem's include
        /// tag, 100 for this type.
        /// </summary>
        private System.Collections.Generic.List<ConfigClubEmblemItem> _configClubEmblemItem;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"configClubEmblemItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigClubEmblemItem> configClubEmblemItem
        {
            get { return this._configClubEmblemItem; }
            set { this._configClubEmblemItem = value; }
        }
        private System.Collections.Generic.List<ConfigCurrencyItem> _configCurrencyItem;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"configCurrencyItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigCurrencyItem> configCurrencyItem
        {
            get { return this._configCurrencyItem; }
            set { this._configCurrencyItem = value; }
        }
        private System.Collections.Generic.List<ConfigExpireRecoveryItem> _configExpireRecoveryItem;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"configExpireRecoveryItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigExpireRecoveryItem> configExpireRecoveryItem
        {
            get { return this._configExpireRecoveryItem; }
            set { this._configExpireRecoveryItem = value; }
        }
        private System.Collections.Generic.List<ConfigGachaTicketExpiration> _configGachaTicketExpiration;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"configGachaTicketExpiration", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigGachaTicketExpiration> configGachaTicketExpiration
        {
            get { return this._configGachaTicketExpiration; }
            set { this._configGachaTicketExpiration = value; }
        }
        private System.Collections.Generic.List<ConfigGachaTicketItem> _configGachaTicketItem;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"configGachaTicketItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigGachaTicketItem> configGachaTicketItem
        {
            get { return this._configGachaTicketItem; }
            set { this._configGachaTicketItem = value; }
        }
        /// <summary>
        /// These elements keep their enum type field nested under include tag 104, apart from
        /// ConfigItem's tag 1, amount.
        /// </summary>
        private System.Collections.Generic.List<ConfigIncreaseAttributeItem> _configIncreaseAttributeItem;
        [ProtoBuf.ProtoMemberAttribute(6, Name=@"configIncreaseAttributeItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigIncreaseAttributeItem> configIncreaseAttributeItem
        {
            get { return this._configIncreaseAttributeItem; }
            set { this._configIncreaseAttributeItem = value; }
        }
        /// <summary>
        /// League emblem elements nest leagueId and rank under ConfigItem's include tag 105.
        /// </summary>
        private System.Collections.Generic.List<ConfigLeagueEmblemItem> _configLeagueEmblemItem;
        [ProtoBuf.ProtoMemberAttribute(7, Name=@"configLeagueEmblemItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigLeagueEmblemItem> configLeagueEmblemItem
        {
            get { return this._configLeagueEmblemItem; }
            set { this._configLeagueEmblemItem = value; }
        }
        private System.Collections.Generic.List<ConfigPlayerItem> _configPlayerItem;
        [ProtoBuf.ProtoMemberAttribute(8, Name=@"configPlayerItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigPlayerItem> configPlayerItem
        {
            get { return this._configPlayerItem; }
            set { this._configPlayerItem = value; }
        }
        private System.Collections.Generic.List<ConfigPointItem> _configPointItem;
        [ProtoBuf.ProtoMemberAttribute(9, Name=@"configPointItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigPointItem> configPointItem
        {
            get { return this._configPointItem; }
            set { this._configPointItem = value; }
        }
        /// <summary>
        /// Tags 1 to 11 follow the alphabetical order of the property names; the order in which
        /// tags appear has no effect on how the lists are read.
        /// </summary>
        private System.Collections.Generic.List<ConfigPresentBoxExpiration> _configPresentBoxExpiration;
        [ProtoBuf.ProtoMemberAttribute(10, Name=@"configPresentBoxExpiration", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigPresentBoxExpiration> configPresentBoxExpiration
        {
            get { return this._configPresentBoxExpiration; }
            set { this._configPresentBoxExpiration = value; }
        }
        private System.Collections.Generic.List<ConfigRecoveryItem> _configRecoveryItem;
        [ProtoBuf.ProtoMemberAttribute(11, Name=@"configRecoveryItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigRecoveryItem> configRecoveryItem
        {
            get { return this._configRecoveryItem; }
            set { this._configRecoveryItem = value; }
        }

        /// <summary>
        /// Tags 12 and 13 come after that alphabetical run and are auto-properties, which
        /// protobuf-net serializes exactly like the backed properties above; a further list should
        /// take tag 14 so that no existing tag changes meaning.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(12, Name=@"configImmediateRecoveryItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigImmediateRecoveryItem> configImmediateRecoveryItem { get; set; }

        [ProtoBuf.ProtoMemberAttribute(13, Name=@"configCandyItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigCandyItem> configCandyItem { get; set; }
    }
}
