/*
 * Pairs an item id with a float drop probability in a two-field protobuf-net message.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigItemReward : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// A float in Default format is a fixed four-byte field; the class applies no range, so
        /// 0.25 and 25 are both stored as given.
        /// </summary>
        private float _dropProbability;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"dropProbability", DataFormat=ProtoBuf.DataFormat.Default)]
        public float dropProbability
        {
            get { return this._dropProbability; }
            set { this._dropProbability = value; }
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
