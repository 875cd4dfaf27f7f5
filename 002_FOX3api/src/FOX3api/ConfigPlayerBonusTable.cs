/*
 * Describes up to five stat bonuses for one id and rarity. Each slot pairs a
 * ConfigPlayerPrimaryParameter type with a float value, in fixed fields param1 to param5 rather
 * than a list. It implements IConfigBaseObject, and each property simply stores its field.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigPlayerBonusTable : IConfigBaseObject
    {
        public ConfigPlayerBonusTable() {}
        
        private int _id;
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Slots are positional: param1BonusType pairs only with param1BonusValue, and so on up to
        /// 5. A sixth slot would need a new pair of fields, since there is no collection to extend.
        /// </summary>
        private ConfigPlayerPrimaryParameter _param1BonusType;
        public ConfigPlayerPrimaryParameter param1BonusType
        {
            get { return _param1BonusType; }
            set { _param1BonusType = value; }
        }
        /// <summary>
        /// Each float starts at 0.0f, so an unset slot holds a zero value, not a marker. This field
        /// alone cannot tell an unused slot from a zero bonus.
        /// </summary>
        private float _param1BonusValue;
        public float param1BonusValue
        {
            get { return _param1BonusValue; }
            set { _param1BonusValue = value; }
        }
        private ConfigPlayerPrimaryParameter _param2BonusType;
        public ConfigPlayerPrimaryParameter param2BonusType
        {
            get { return _param2BonusType; }
            set { _param2BonusType = value; }
        }
        private float _param2BonusValue;
        public float param2BonusValue
        {
            get { return _param2BonusValue; }
            set { _param2BonusValue = value; }
        }
        private ConfigPlayerPrimaryParameter _param3BonusType;
        public ConfigPlayerPrimaryParameter param3BonusType
        {
            get { return _param3BonusType; }
            set { _param3BonusType = value; }
        }
        private float _param3BonusValue;
        public float param3BonusValue
        {
            get { return _param3BonusValue; }
            set { _param3BonusValue = value; }
        }
        private ConfigPlayerPrimaryParameter _param4BonusType;
        public ConfigPlayerPrimaryParameter param4BonusType
        {
            get { return _param4BonusType; }
            set { _param4BonusType = value; }
        }
        private float _param4BonusValue;
        public float param4BonusValue
        {
            get { return _param4BonusValue; }
            set { _param4BonusValue = value; }
        }
        private ConfigPlayerPrimaryParameter _param5BonusType;
        public ConfigPlayerPrimaryParameter param5BonusType
        {
            get { return _param5BonusType; }
            set { _param5BonusType = value; }
        }
        private float _param5BonusValue;
        public float param5BonusValue
        {
            get { return _param5BonusValue; }
            set { _param5BonusValue = value; }
        }
        /// <summary>
        /// Kept alongside the five slots as a plain int. This class does not check it against any
        /// rarity table.
        /// </summary>
        private int _rarity;
        public int rarity
        {
            get { return _rarity; }
            set { _rarity = value; }
        }
  
    }
  
}
