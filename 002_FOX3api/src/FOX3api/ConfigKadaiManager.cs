/*
 * Holds one kadai manager definition as twenty-eight protobuf-net members: descriptive strings, a
 * cost with its cost type, four enums, three stage rates and eight strings ending in CoeffRef.
 * Tags 1 to 23 follow the alphabetical order of the property names, so related values are
 * scattered: easyStageRate is tag 10, hardStageRate 12 and mediumStageRate 14. Tags 24 to 28
 * follow that run as auto-properties. The class only stores values and resolves none of the
 * references it holds.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKadaiManager : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// ability, description and name are strings; each is omitted when null and reads back as
        /// null.
        /// </summary>
        private string _ability;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"ability", DataFormat=ProtoBuf.DataFormat.Default)]
        public string ability
        {
            get { return this._ability; }
            set { this._ability = value; }
        }
        /// <summary>
        /// contractType, costType, type and classification are enums, each written as the varint of
        /// its underlying value, so renumbering an enum member changes how stored managers read
        /// back.
        /// </summary>
        private FOX3api.KadaiManagerContractType _contractType;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"contractType", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.KadaiManagerContractType contractType
        {
            get { return this._contractType; }
            set { this._contractType = value; }
        }
        /// <summary>
        /// cost is only a number; costType at tag 4 is stored separately, and nothing here checks
        /// the two together.
        /// </summary>
        private int _cost;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"cost", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int cost
        {
            get { return this._cost; }
            set { this._cost = value; }
        }
        private FOX3api.ConfigCostType _costType;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"costType", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigCostType costType
        {
            get { return this._costType; }
            set { this._costType = value; }
        }
        /// <summary>
        /// The eight CoeffRef strings, at tags 5, 6, 8, 11, 15, 18, 19 and 21, are stored as text
        /// only; three lack Kadai in their names and five have it, and this class looks none of
        /// them up.
        /// </summary>
        private string _defenseCoeffRef;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"defenseCoeffRef", DataFormat=ProtoBuf.DataFormat.Default)]
        public string defenseCoeffRef
        {
            get { return this._defenseCoeffRef; }
            set { this._defenseCoeffRef = value; }
        }
        private string _defenseKadaiCoeffRef;
        [ProtoBuf.ProtoMemberAttribute(6, Name=@"defenseKadaiCoeffRef", DataFormat=ProtoBuf.DataFormat.Default)]
        public string defenseKadaiCoeffRef
        {
            get { return this._defenseKadaiCoeffRef; }
            set { this._defenseKadaiCoeffRef = value; }
        }
        private string _description;
        [ProtoBuf.ProtoMemberAttribute(7, Name=@"description", DataFormat=ProtoBuf.DataFormat.Default)]
        public string description
        {
            get { return this._description; }
            set { this._description = value; }
        }
        private string _dribbleKadaiCoeffRef;
        [ProtoBuf.ProtoMemberAttribute(8, Name=@"dribbleKadaiCoeffRef", DataFormat=ProtoBuf.DataFormat.Default)]
        public string dribbleKadaiCoeffRef
        {
            get { return this._dribbleKadaiCoeffRef; }
            set { this._dribbleKadaiCoeffRef = value; }
        }
        /// <summary>
        /// duration is a plain int, and this class fixes no unit for it.
        /// </summary>
        private int _duration;
        [ProtoBuf.ProtoMemberAttribute(9, Name=@"duration", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int duration
        {
            get { return this._duration; }
            set { this._duration = value; }
        }
        /// <summary>
        /// The three stage rates are independent ints; nothing requires them to sum to any total,
        /// and a zero rate is omitted on write and reads back as 0.
        /// </summary>
        private int _easyStageRate;
        [ProtoBuf.ProtoMemberAttribute(10, Name=@"easyStageRate", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int easyStageRate
        {
            get { return this._easyStageRate; }
            set { this._easyStageRate = value; }
        }
        private string _forwardCoeffRef;
        [ProtoBuf.ProtoMemberAttribute(11, Name=@"forwardCoeffRef", DataFormat=ProtoBuf.DataFormat.Default)]
        public string forwardCoeffRef
        {
            get { return this._forwardCoeffRef; }
            set { this._forwardCoeffRef = value; }
        }
        private int _hardStageRate;
        [ProtoBuf.ProtoMemberAttribute(12, Name=@"hardStageRate", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int hardStageRate
        {
            get { return this._hardStageRate; }
            set { this._hardStageRate = value; }
        }
        /// <summary>
        /// level, nationalityId, rarity and unlockWithDivision are plain varints; a negative value
        /// in any of them would take ten bytes.
        /// </summary>
        private int _level;
        [ProtoBuf.ProtoMemberAttribute(13, Name=@"level", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int level
        {
            get { return this._level; }
            set { this._level = value; }
        }
        private int _mediumStageRate;
        [ProtoBuf.ProtoMemberAttribute(14, Name=@"mediumStageRate", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int mediumStageRate
        {
            get { return this._mediumStageRate; }
            set { this._mediumStageRate = value; }
        }
        private string _midfieldCoeffRef;
        [ProtoBuf.ProtoMemberAttribute(15, Name=@"midfieldCoeffRef", DataFormat=ProtoBuf.DataFormat.Default)]
        public string midfieldCoeffRef
        {
            get { return this._midfieldCoeffRef; }
            set { this._midfieldCoeffRef = value; }
        }
        private string _name;
        [ProtoBuf.ProtoMemberAttribute(16, Name=@"name", DataFormat=ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        private int _nationalityId;
        [ProtoBuf.ProtoMemberAttribute(17, Name=@"nationalityId", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int nationalityId
        {
            get { return this._nationalityId; }
            set { this._nationalityId = value; }
        }
        private string _passKadaiCoeffRef;
        [ProtoBuf.ProtoMemberAttribute(18, Name=@"passKadaiCoeffRef", DataFormat=ProtoBuf.DataFormat.Default)]
        public string passKadaiCoeffRef
        {
            get { return this._passKadaiCoeffRef; }
            set { this._passKadaiCoeffRef = value; }
        }
        private string _physicalKadaiCoeffRef;
        [ProtoBuf.ProtoMemberAttribute(19, Name=@"physicalKadaiCoeffRef", DataFormat=ProtoBuf.DataFormat.Default)]
        public string physicalKadaiCoeffRef
        {
            get { return this._physicalKadaiCoeffRef; }
            set { this._physicalKadaiCoeffRef = value; }
        }
        private int _rarity;
        [ProtoBuf.ProtoMemberAttribute(20, Name=@"rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int rarity
        {
            get { return this._rarity; }
            set { this._rarity = value; }
        }
        private string _shootKadaiCoeffRef;
        [ProtoBuf.ProtoMemberAttribute(21, Name=@"shootKadaiCoeffRef", DataFormat=ProtoBuf.DataFormat.Default)]
        public string shootKadaiCoeffRef
        {
            get { return this._shootKadaiCoeffRef; }
            set { this._shootKadaiCoeffRef = value; }
        }
        private FOX3api.KadaiManagerType _type;
        [ProtoBuf.ProtoMemberAttribute(22, Name=@"type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.KadaiManagerType type
        {
            get { return this._type; }
            set { this._type = value; }
        }
        private int _unlockWithDivision;
        [ProtoBuf.ProtoMemberAttribute(23, Name=@"unlockWithDivision", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int unlockWithDivision
        {
            get { return this._unlockWithDivision; }
            set { this._unlockWithDivision = value; }
        }

        /// <summary>
        /// A new member should take tag 29, after this trailing run, so that no existing tag
        /// changes meaning.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(24, Name=@"classification", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public KadaiManagerClassification classification { get; set; }

        /// <summary>
        /// eventLocked is a bool written as varint 0 or 1, and false is not written.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(25, Name=@"eventLocked", DataFormat=ProtoBuf.DataFormat.Default)]
        public bool eventLocked { get; set; }

        [ProtoBuf.ProtoMemberAttribute(26, Name=@"formationMessage", DataFormat=ProtoBuf.DataFormat.Default)]
        public string formationMessage { get; set; }

        /// <summary>
        /// imageId is a string, not an int like the other members here whose names end in Id, so
        /// any number it holds is kept as text.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(27, Name=@"imageId", DataFormat=ProtoBuf.DataFormat.Default)]
        public string imageId { get; set; }

        /// <summary>
        /// priority uses Default format, which for an int is the same plain varint as
        /// TwosComplement, so it encodes exactly like the other ints.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(28, Name=@"priority", DataFormat=ProtoBuf.DataFormat.Default)]
        public int priority { get; set; }
    }
}
