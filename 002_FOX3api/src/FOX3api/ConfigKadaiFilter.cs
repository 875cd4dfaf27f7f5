/*
 * Holds four filter values, a category string and three ints for item id, item rarity and manager
 * id, as protobuf-net tags 1 to 4.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKadaiFilter : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// A null category is omitted from the wire and reads back as null.
        /// </summary>
        private string _kadaiItemCategory;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"kadaiItemCategory", DataFormat=ProtoBuf.DataFormat.Default)]
        public string kadaiItemCategory
        {
            get { return this._kadaiItemCategory; }
            set { this._kadaiItemCategory = value; }
        }
        /// <summary>
        /// Zero ints are not written, so a filter with kadaiItemId 0 serializes exactly like one
        /// where the id was never set, and a reader cannot tell the two apart.
        /// </summary>
        private int _kadaiItemId;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"kadaiItemId", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int kadaiItemId
        {
            get { return this._kadaiItemId; }
            set { this._kadaiItemId = value; }
        }
        private int _kadaiItemRarity;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"kadaiItemRarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int kadaiItemRarity
        {
            get { return this._kadaiItemRarity; }
            set { this._kadaiItemRarity = value; }
        }
        private int _kadaiManagerId;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"kadaiManagerId", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int kadaiManagerId
        {
            get { return this._kadaiManagerId; }
            set { this._kadaiManagerId = value; }
        }
    }
}
