/*
 * One row of a lookup from a connection count to a float coefficient, serialized by protobuf-net
 * under tags 1 and 2. Duplicate or missing counts are not checked here.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigChemistryConnectionsCoeff
    {
        public ConfigChemistryConnectionsCoeff() {}
        
        private int _connections;
        [global::ProtoBuf.ProtoMember(1)]
        public int connections
        {
            get { return _connections; }
            set { _connections = value; }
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
