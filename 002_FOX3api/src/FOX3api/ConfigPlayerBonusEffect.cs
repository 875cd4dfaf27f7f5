/*
 * Declares two linked row types. ConfigPlayerBonusEffect gives an effect id, a
 * ConfigPlayerBonusEffectType and an effectTableId. ConfigPlayerBonusEffectTable holds rows of id,
 * level and a float start threshold. Each is a protobuf-net record with its own tag numbers, and
 * the link through the table id is not enforced in this code.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigPlayerBonusEffect : IConfigTaggedBaseObject
    {
        public ConfigPlayerBonusEffect() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private ConfigPlayerBonusEffectType _effectType;
        [global::ProtoBuf.ProtoMember(2)]
        public ConfigPlayerBonusEffectType effectType
        {
            get { return _effectType; }
            set { _effectType = value; }
        }
        /// <summary>
        /// A plain int. Nothing here checks that a table row with this id exists.
        /// </summary>
        private int _effectTableId;
        [global::ProtoBuf.ProtoMember(3)]
        public int effectTableId
        {
            get { return _effectTableId; }
            set { _effectTableId = value; }
        }
  
    }
    
    [global::ProtoBuf.ProtoContract()]
    public class ConfigPlayerBonusEffectTable : IConfigTaggedBaseObject
    {
        public ConfigPlayerBonusEffectTable() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _level;
        [global::ProtoBuf.ProtoMember(2)]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        /// <summary>
        /// Starts at 0.0f. This class does not order or compare rows by level or threshold.
        /// </summary>
        private float _startThreshold;
        [global::ProtoBuf.ProtoMember(3)]
        public float startThreshold
        {
            get { return _startThreshold; }
            set { _startThreshold = value; }
        }
  
    }
  
}
