/*
 * Holds one currency name string under protobuf-net tag 1. It stays null when the tag is absent.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigStoreParams
    {
        public ConfigStoreParams() {}
        
        private string _costCurrency;
        [global::ProtoBuf.ProtoMember(1)]
        public string costCurrency
        {
            get { return _costCurrency; }
            set { _costCurrency = value; }
        }
  
    }
  
}
