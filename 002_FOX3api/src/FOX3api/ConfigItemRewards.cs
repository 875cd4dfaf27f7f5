/*
 * Holds three drop-table references, each an id and an integer probability, plus a min and a max,
 * as eight varint fields tagged 1 to 8. The class only stores these numbers; nothing in it checks
 * or combines them.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigItemRewards : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// Each table takes two adjacent tags, the id on the odd tag and its probability on the
        /// next even one: table 2 is tags 3 and 4, and table 3 is tags 5 and 6.
        /// </summary>
        private int _dropTable1Id;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"dropTable1Id", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int dropTable1Id
        {
            get { return this._dropTable1Id; }
            set { this._dropTable1Id = value; }
        }
        /// <summary>
        /// These probabilities are ints, unlike ConfigItemReward.dropProbability, which is a float,
        /// so a fractional value cannot be kept here.
        /// </summary>
        private int _dropTable1Probability;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"dropTable1Probability", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int dropTable1Probability
        {
            get { return this._dropTable1Probability; }
            set { this._dropTable1Probability = value; }
        }
        private int _dropTable2Id;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"dropTable2Id", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int dropTable2Id
        {
            get { return this._dropTable2Id; }
            set { this._dropTable2Id = value; }
        }
        private int _dropTable2Probability;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"dropTable2Probability", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int dropTable2Probability
        {
            get { return this._dropTable2Probability; }
            set { this._dropTable2Probability = value; }
        }
        private int _dropTable3Id;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"dropTable3Id", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int dropTable3Id
        {
            get { return this._dropTable3Id; }
            set { this._dropTable3Id = value; }
        }
        private int _dropTable3Probability;
        [ProtoBuf.ProtoMemberAttribute(6, Name=@"dropTable3Probability", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int dropTable3Probability
        {
            get { return this._dropTable3Probability; }
            set { this._dropTable3Probability = value; }
        }
        /// <summary>
        /// max comes before min in tag order, 7 then 8; nothing here requires min to be at most
        /// max, and a zero in either is omitted on write and reads back as 0.
        /// </summary>
        private int _max;
        [ProtoBuf.ProtoMemberAttribute(7, Name=@"max", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int max
        {
            get { return this._max; }
            set { this._max = value; }
        }
        private int _min;
        [ProtoBuf.ProtoMemberAttribute(8, Name=@"min", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int min
        {
            get { return this._min; }
            set { this._min = value; }
        }
    }
}
