/*
 * Pairs an integer id with a comma-separated string of item ids, as protobuf-net fields 1 and 2.
 * Serialized data matches fields by these tag numbers, so keep them fixed.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigAllowedPresents : IConfigTaggedBaseObject
    {
        public ConfigAllowedPresents() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _itemIdsCSV;
        [global::ProtoBuf.ProtoMember(2)]
        public string itemIdsCSV
        {
            get { return _itemIdsCSV; }
            set { _itemIdsCSV = value; }
        }
  
    }
  
}
