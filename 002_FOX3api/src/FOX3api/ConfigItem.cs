/*
 * Defines the shared item shape, an amount and three strings, and serves as the protobuf-net root
 * for nine item subtypes. When a subtype such as ConfigLeagueEmblemItem is written, amount and the
 * strings go under tags 1 to 4. The subtype's own fields go into a nested message under its
 * include tag, here 105, whose key 105 × 8 + 2 = 842 takes two varint bytes.
 */
namespace FOX3api
{
    /// <summary>
    /// The include tags 100 to 108 sit clear of the member tags 1 to 4. On read, the tag found
    /// decides which subtype is created, so a new subtype needs an unused tag and the existing ones
    /// must keep theirs.
    /// </summary>
    [ProtoBuf.ProtoContractAttribute()]
    [ProtoBuf.ProtoIncludeAttribute(100, typeof(ConfigClubEmblemItem))]
    [ProtoBuf.ProtoIncludeAttribute(101, typeof(ConfigCurrencyItem))]
    [ProtoBuf.ProtoIncludeAttribute(102, typeof(ConfigExpireRecoveryItem))]
    [ProtoBuf.ProtoIncludeAttribute(103, typeof(ConfigGachaTicketItem))]
    [ProtoBuf.ProtoIncludeAttribute(104, typeof(ConfigIncreaseAttributeItem))]
    [ProtoBuf.ProtoIncludeAttribute(105, typeof(ConfigLeagueEmblemItem))]
    [ProtoBuf.ProtoIncludeAttribute(106, typeof(ConfigPlayerItem))]
    [ProtoBuf.ProtoIncludeAttribute(107, typeof(ConfigPointItem))]
    [ProtoBuf.ProtoIncludeAttribute(108, typeof(ConfigRecoveryItem))]
    public class ConfigItem : FOX3api.ConfigBaseObject, IConfigItem
    {
        /// <summary>
        /// amount is a varint; description, imageName and subdescription are length-prefixed
        /// strings that are omitted when null.
        /// </summary>
        private int _amount;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"amount", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int amount
        {
            get { return this._amount; }
            set { this._amount = value; }
        }
        private string _description;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"description", DataFormat=ProtoBuf.DataFormat.Default)]
        public string description
        {
            get { return this._description; }
            set { this._description = value; }
        }
        private string _imageName;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"imageName", DataFormat=ProtoBuf.DataFormat.Default)]
        public string imageName
        {
            get { return this._imageName; }
            set { this._imageName = value; }
        }
        private string _subdescription;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"subdescription", DataFormat=ProtoBuf.DataFormat.Default)]
        public string subdescription
        {
            get { return this._subdescription; }
            set { this._subdescription = value; }
        }
    }
}
