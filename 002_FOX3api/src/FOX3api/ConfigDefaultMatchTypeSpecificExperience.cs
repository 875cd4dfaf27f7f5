/*
 * One row of experience amounts for a win, a loss and a draw, keyed by id and tagged with a match
 * type string, all as protobuf-net fields 1 to 5.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigDefaultMatchTypeSpecificExperience : IConfigTaggedBaseObject
    {
        public ConfigDefaultMatchTypeSpecificExperience() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _win;
        [global::ProtoBuf.ProtoMember(2)]
        public int win
        {
            get { return _win; }
            set { _win = value; }
        }
        private int _loss;
        [global::ProtoBuf.ProtoMember(3)]
        public int loss
        {
            get { return _loss; }
            set { _loss = value; }
        }
        private int _draw;
        [global::ProtoBuf.ProtoMember(4)]
        public int draw
        {
            get { return _draw; }
            set { _draw = value; }
        }
        /// <summary>
        /// Free text with no check against a fixed set of values. It is null when field 5 is
        /// absent, so string comparisons against it must handle null.
        /// </summary>
        private string _matchType;
        [global::ProtoBuf.ProtoMember(5)]
        public string matchType
        {
            get { return _matchType; }
            set { _matchType = value; }
        }
  
    }
  
}
