/*
 * Holds one language code and a ProtostuffMap of string keys to string values, as protobuf-net
 * fields 1 and 2. Both start null until set or read.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigLocalizedStrings
    {
        public ConfigLocalizedStrings() {}
        
        private string _lang;
        [global::ProtoBuf.ProtoMember(1)]
        public string lang
        {
            get { return _lang; }
            set { _lang = value; }
        }
        private ProtostuffMap<string,string> _localized;
        [global::ProtoBuf.ProtoMember(2)]
        public ProtostuffMap<string,string> localized
        {
            get { return _localized; }
            set { _localized = value; }
        }
  
    }
  
}
