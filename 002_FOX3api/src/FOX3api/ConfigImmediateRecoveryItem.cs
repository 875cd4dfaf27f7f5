/*
 * An item definition with an id, amount, description, subdescription and image name, plus a
 * ConfigRecoveryType, a recovery point count and an expiry value. All are protobuf-net fields 1 to
 * 8. It implements both IConfigItem and IConfigTaggedBaseObject, so it can be handled through
 * either interface.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigImmediateRecoveryItem : IConfigItem, IConfigTaggedBaseObject
    {
        public ConfigImmediateRecoveryItem() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// amount and recoveryPoint are separate ints, and this class does not derive one from the
        /// other.
        /// </summary>
        private int _amount;
        [global::ProtoBuf.ProtoMember(2)]
        public int amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        private string _description;
        [global::ProtoBuf.ProtoMember(3)]
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _subdescription;
        [global::ProtoBuf.ProtoMember(4)]
        public string subdescription
        {
            get { return _subdescription; }
            set { _subdescription = value; }
        }
        /// <summary>
        /// The three text fields start null and stay null when their tags 3 to 5 are absent.
        /// </summary>
        private string _imageName;
        [global::ProtoBuf.ProtoMember(5)]
        public string imageName
        {
            get { return _imageName; }
            set { _imageName = value; }
        }
        private ConfigRecoveryType _type;
        [global::ProtoBuf.ProtoMember(6)]
        public ConfigRecoveryType type
        {
            get { return _type; }
            set { _type = value; }
        }
        private int _recoveryPoint;
        [global::ProtoBuf.ProtoMember(7)]
        public int recoveryPoint
        {
            get { return _recoveryPoint; }
            set { _recoveryPoint = value; }
        }
        /// <summary>
        /// An absent tag 8 leaves 0, which after reading cannot be told apart from an explicit 0.
        /// </summary>
        private int _expireTimeMin;
        [global::ProtoBuf.ProtoMember(8)]
        public int expireTimeMin
        {
            get { return _expireTimeMin; }
            set { _expireTimeMin = value; }
        }
  
    }
  
}
