/*
 * Holds a team id and a chant name as protobuf-net fields 1 and 2. The class only stores them for
 * the serializer to read and write.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigChant
    {
        public ConfigChant() {}
        
        private int _teamId;
        [global::ProtoBuf.ProtoMember(1)]
        public int teamId
        {
            get { return _teamId; }
            set { _teamId = value; }
        }
        private string _mainChantName;
        [global::ProtoBuf.ProtoMember(2)]
        public string mainChantName
        {
            get { return _mainChantName; }
            set { _mainChantName = value; }
        }
  
    }
  
}
