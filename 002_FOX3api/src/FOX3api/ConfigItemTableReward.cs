/*
 * Pairs an item id with an integer weight under tags 1 and 2, both plain varints.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigItemTableReward : FOX3api.ConfigBaseObject
    {
        private int _itemId;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"itemId", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int itemId
        {
            get { return this._itemId; }
            set { this._itemId = value; }
        }
        /// <summary>
        /// Because weight is an int, it holds only whole numbers, unlike the float in
        /// ConfigItemReward; a weight of 0 is not written and reads back as 0.
        /// </summary>
        private int _weight;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"weight", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int weight
        {
            get { return this._weight; }
            set { this._weight = value; }
        }
    }
}
