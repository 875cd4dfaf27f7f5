/*
 * Holds one limit-break step: ability points, a count, an emblem count and an emblem rank string,
 * tagged 1 to 4, with no base class.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigLimitBreak
    {
        /// <summary>
        /// The three ints are plain varints; zero values are not written and read back as 0.
        /// </summary>
        private int _abilityPoints;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"abilityPoints", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int abilityPoints
        {
            get { return this._abilityPoints; }
            set { this._abilityPoints = value; }
        }
        private int _count;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"count", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int count
        {
            get { return this._count; }
            set { this._count = value; }
        }
        private int _emblemCount;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"emblemCount", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int emblemCount
        {
            get { return this._emblemCount; }
            set { this._emblemCount = value; }
        }
        /// <summary>
        /// emblemRank is a string, like ConfigLeagueEmblemItem.rank, and is stored as given, with
        /// no check against those ranks.
        /// </summary>
        private string _emblemRank;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"emblemRank", DataFormat=ProtoBuf.DataFormat.Default)]
        public string emblemRank
        {
            get { return this._emblemRank; }
            set { this._emblemRank = value; }
        }
    }
}
