/*
 * Pairs a scene area number with an integer weight as protobuf-net fields 1 and 2. Nothing here
 * checks for negative weights or repeated areas.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigFieldWeight
    {
        public ConfigFieldWeight() {}
        
        private int _sceneArea;
        [global::ProtoBuf.ProtoMember(1)]
        public int sceneArea
        {
            get { return _sceneArea; }
            set { _sceneArea = value; }
        }
        private int _weight;
        [global::ProtoBuf.ProtoMember(2)]
        public int weight
        {
            get { return _weight; }
            set { _weight = value; }
        }
  
    }
  
}
