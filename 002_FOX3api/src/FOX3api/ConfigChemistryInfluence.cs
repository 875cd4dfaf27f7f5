/*
 * Names a pair of position ids within one formation id, stored as three protobuf-net int fields.
 * The class does not check that the positions differ or belong to the formation. An unset id reads
 * as 0.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigChemistryInfluence
    {
        public ConfigChemistryInfluence() {}
        
        private int _formationId;
        [global::ProtoBuf.ProtoMember(1)]
        public int formationId
        {
            get { return _formationId; }
            set { _formationId = value; }
        }
        private int _position1Id;
        [global::ProtoBuf.ProtoMember(2)]
        public int position1Id
        {
            get { return _position1Id; }
            set { _position1Id = value; }
        }
        private int _position2Id;
        [global::ProtoBuf.ProtoMember(3)]
        public int position2Id
        {
            get { return _position2Id; }
            set { _position2Id = value; }
        }
  
    }
  
}
