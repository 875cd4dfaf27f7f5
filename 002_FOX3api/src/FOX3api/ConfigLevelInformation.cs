/*
 * Holds one level row: the level number, a maximum stamina, the XP needed to go up and a string of
 * unlocked manager ids, tagged 1 to 4.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigLevelInformation : FOX3api.ConfigBaseObject
    {
        private int _level;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"level", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int level
        {
            get { return this._level; }
            set { this._level = value; }
        }
        private int _maxStamina;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"maxStamina", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int maxStamina
        {
            get { return this._maxStamina; }
            set { this._maxStamina = value; }
        }
        /// <summary>
        /// The manager ids are kept as one string; this class does not split it or turn it into
        /// numbers.
        /// </summary>
        private string _unlockedManagerIds;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"unlockedManagerIds", DataFormat=ProtoBuf.DataFormat.Default)]
        public string unlockedManagerIds
        {
            get { return this._unlockedManagerIds; }
            set { this._unlockedManagerIds = value; }
        }
        /// <summary>
        /// xpToLevelUp is a plain varint; a large value such as 20000 takes three bytes, and a
        /// negative one takes ten.
        /// </summary>
        private int _xpToLevelUp;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"xpToLevelUp", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int xpToLevelUp
        {
            get { return this._xpToLevelUp; }
            set { this._xpToLevelUp = value; }
        }
    }
}
