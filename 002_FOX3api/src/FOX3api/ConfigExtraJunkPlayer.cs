/*
 * Declares two protobuf-net record types that share their first six fields. ConfigExtraJunkPlayer
 * holds an id, a player id, and the level, skill level, limit break and rarity values.
 * ConfigExtraJunkPresent repeats those under the same tags 1 to 6 and adds a title and a message
 * as tags 7 and 8. The two classes have no common base, so a field added to one does not appear in
 * the other.
 */
namespace FOX3api
{
    /// <summary>
    /// Every field is an int that defaults to 0, so after reading, an absent field cannot be told
    /// apart from an explicit 0.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class ConfigExtraJunkPlayer : IConfigTaggedBaseObject
    {
        public ConfigExtraJunkPlayer() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _playerId;
        [global::ProtoBuf.ProtoMember(2)]
        public int playerId
        {
            get { return _playerId; }
            set { _playerId = value; }
        }
        private int _level;
        [global::ProtoBuf.ProtoMember(3)]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private int _skillLevel;
        [global::ProtoBuf.ProtoMember(4)]
        public int skillLevel
        {
            get { return _skillLevel; }
            set { _skillLevel = value; }
        }
        private int _limitBreak;
        [global::ProtoBuf.ProtoMember(5)]
        public int limitBreak
        {
            get { return _limitBreak; }
            set { _limitBreak = value; }
        }
        private int _rarity;
        [global::ProtoBuf.ProtoMember(6)]
        public int rarity
        {
            get { return _rarity; }
            set { _rarity = value; }
        }
  
    }
    
    /// <summary>
    /// Tags 1 to 6 carry the same names and types as in ConfigExtraJunkPlayer. Changing a tag in
    /// one class but not the other makes the two wire shapes diverge.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class ConfigExtraJunkPresent : IConfigTaggedBaseObject
    {
        public ConfigExtraJunkPresent() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _playerId;
        [global::ProtoBuf.ProtoMember(2)]
        public int playerId
        {
            get { return _playerId; }
            set { _playerId = value; }
        }
        private int _level;
        [global::ProtoBuf.ProtoMember(3)]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private int _skillLevel;
        [global::ProtoBuf.ProtoMember(4)]
        public int skillLevel
        {
            get { return _skillLevel; }
            set { _skillLevel = value; }
        }
        private int _limitBreak;
        [global::ProtoBuf.ProtoMember(5)]
        public int limitBreak
        {
            get { return _limitBreak; }
            set { _limitBreak = value; }
        }
        private int _rarity;
        [global::ProtoBuf.ProtoMember(6)]
        public int rarity
        {
            get { return _rarity; }
            set { _rarity = value; }
        }
        /// <summary>
        /// Title and message are the only string fields here. Each stays null when its tag, 7 or 8,
        /// is absent.
        /// </summary>
        private string _presentTitle;
        [global::ProtoBuf.ProtoMember(7)]
        public string presentTitle
        {
            get { return _presentTitle; }
            set { _presentTitle = value; }
        }
        private string _presentMessage;
        [global::ProtoBuf.ProtoMember(8)]
        public string presentMessage
        {
            get { return _presentMessage; }
            set { _presentMessage = value; }
        }
  
    }
  
}
