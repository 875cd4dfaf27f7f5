/*
 * Pairs an item id with a count in a two-field protobuf-net message.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigInitialItem : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// TwosComplement is the plain varint: a count of 5 takes one byte, 300 takes two, and any
        /// negative value takes ten.
        /// </summary>
        private int _count;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"count", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int count
        {
            get { return this._count; }
            set { this._count = value; }
        }
        private int _itemId;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"itemId", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int itemId
        {
            get { return this._itemId; }
            set { this._itemId = value; }
        }
    }
}
