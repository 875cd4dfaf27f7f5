/*
 * Holds one rarity record: cost, stars and xpToActivate as ints, plus two name strings, tagged 1
 * to 5.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKadaiItemRarity : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// All three ints are plain varints; a value such as 20000 falls in the 16384 to 2097151
        /// range and so takes three bytes.
        /// </summary>
        private int _cost;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"cost", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int cost
        {
            get { return this._cost; }
            set { this._cost = value; }
        }
        private string _name;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"name", DataFormat=ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        /// <summary>
        /// ConfigKadaiManagerRarity also has name, shortName and stars, but at tags 1 to 3 instead
        /// of 2 to 4 here, so the two types cannot read each other's data even for those shared
        /// fields.
        /// </summary>
        private string _shortName;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"shortName", DataFormat=ProtoBuf.DataFormat.Default)]
        public string shortName
        {
            get { return this._shortName; }
            set { this._shortName = value; }
        }
        private int _stars;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"stars", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int stars
        {
            get { return this._stars; }
            set { this._stars = value; }
        }
        private int _xpToActivate;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"xpToActivate", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int xpToActivate
        {
            get { return this._xpToActivate; }
            set { this._xpToActivate = value; }
        }
    }
}
