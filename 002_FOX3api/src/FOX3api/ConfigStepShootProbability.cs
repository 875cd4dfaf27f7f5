/*
 * Maps a step number to an integer probability as protobuf-net fields 1 and 2. The probability's
 * scale is neither fixed nor range-checked here.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigStepShootProbability
    {
        public ConfigStepShootProbability() {}
        
        private int _step;
        [global::ProtoBuf.ProtoMember(1)]
        public int step
        {
            get { return _step; }
            set { _step = value; }
        }
        private int _probability;
        [global::ProtoBuf.ProtoMember(2)]
        public int probability
        {
            get { return _probability; }
            set { _probability = value; }
        }

    }
}
