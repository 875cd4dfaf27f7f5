/*
 * Holds a counted item together with a title string and a message string, stored under
 * protobuf-net tags 1 to 4.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigInitialPresent : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// count at tag 1 and itemId at tag 2 use the same tags and format as in ConfigInitialItem,
        /// so those two fields are encoded identically in both messages.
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
        /// <summary>
        /// presentMessage and presentTitle are length-prefixed strings; a null one is omitted and
        /// reads back as null.
        /// </summary>
        private string _presentMessage;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"presentMessage", DataFormat=ProtoBuf.DataFormat.Default)]
        public string presentMessage
        {
            get { return this._presentMessage; }
            set { this._presentMessage = value; }
        }
        private string _presentTitle;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"presentTitle", DataFormat=ProtoBuf.DataFormat.Default)]
        public string presentTitle
        {
            get { return this._presentTitle; }
            set { this._presentTitle = value; }
        }
    }
}
