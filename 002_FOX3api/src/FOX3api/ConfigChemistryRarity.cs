/*
 * Maps a rarity id to a float coefficient under protobuf-net tags 1 and 2. It is the element type
 * of the rarity list in ConfigChemistry.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigChemistryRarity : IConfigTaggedBaseObject
    {
        public ConfigChemistryRarity() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private float _coeff;
        [global::ProtoBuf.ProtoMember(2)]
        public float coeff
        {
            get { return _coeff; }
            set { _coeff = value; }
        }
  
    }
  
}
