/*
 * Associates a device model string with a default ConfigGraphicsQuality value under an id, as
 * protobuf-net fields 1 to 3.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigGraphicsQualitySetting : IConfigTaggedBaseObject
    {
        public ConfigGraphicsQualitySetting() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Stored exactly as given, with no normalising of case or whitespace. It is null when tag
        /// 2 is absent.
        /// </summary>
        private string _deviceModel;
        [global::ProtoBuf.ProtoMember(2)]
        public string deviceModel
        {
            get { return _deviceModel; }
            set { _deviceModel = value; }
        }
        private ConfigGraphicsQuality _defaultGraphicsQuality;
        [global::ProtoBuf.ProtoMember(3)]
        public ConfigGraphicsQuality defaultGraphicsQuality
        {
            get { return _defaultGraphicsQuality; }
            set { _defaultGraphicsQuality = value; }
        }
  
    }
  
}
