/*
 * Pairs an id with a short biography text as protobuf-net fields 1 and 2. The text is null when
 * tag 2 is absent from the data.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigNaviPlayerBio : IConfigTaggedBaseObject
    {
        public ConfigNaviPlayerBio() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _briefBio;
        [global::ProtoBuf.ProtoMember(2)]
        public string briefBio
        {
            get { return _briefBio; }
            set { _briefBio = value; }
        }
  
    }
  
}
