/*
 * Holds one manager rarity tier: a name, a short name and a star count under tags 1 to 3.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKadaiManagerRarity : FOX3api.ConfigBaseObject
    {
        private string _name;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"name", DataFormat=ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        private string _shortName;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"shortName", DataFormat=ProtoBuf.DataFormat.Default)]
        public string shortName
        {
            get { return this._shortName; }
            set { this._shortName = value; }
        }
        /// <summary>
        /// Compared with ConfigKadaiItemRarity, this class has no cost or xpToActivate, and its
        /// three shared fields sit one tag lower, so the two types are not interchangeable on the
        /// wire.
        /// </summary>
        private int _stars;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"stars", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int stars
        {
            get { return this._stars; }
            set { this._stars = value; }
        }
    }
}
