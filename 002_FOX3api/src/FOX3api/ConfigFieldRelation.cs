/*
 * Links a step number to two sets of areas, a start set and an end set. Each set is one
 * comma-separated string under protobuf-net tag 2 or 3, and this class does no splitting or
 * checking of those strings.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigFieldRelation
    {
        public ConfigFieldRelation() {}
        
        private int _step;
        [global::ProtoBuf.ProtoMember(1)]
        public int step
        {
            get { return _step; }
            set { _step = value; }
        }
        private string _startAreasCSV;
        [global::ProtoBuf.ProtoMember(2)]
        public string startAreasCSV
        {
            get { return _startAreasCSV; }
            set { _startAreasCSV = value; }
        }
        private string _endAreasCSV;
        [global::ProtoBuf.ProtoMember(3)]
        public string endAreasCSV
        {
            get { return _endAreasCSV; }
            set { _endAreasCSV = value; }
        }
  
    }
  
}
