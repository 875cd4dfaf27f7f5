/*
 * Holds the full definition of one kadai item as thirty-nine protobuf-net members: strings, two
 * condition strings with their float probabilities, five primary-stat slots, four sub-stat slots,
 * and targeting and limit values. Each primary slot n is a triple of distance, rarity and type at
 * tags 7 + 3n, 8 + 3n and 9 + 3n, so slot 1 is tags 10 to 12 and slot 5 is tags 22 to 24. Each sub
 * slot n is a rarity and type pair at tags 24 + 2n and 25 + 2n, so sub slot 4 is tags 32 and 33.
 * The class only stores values; nothing in it reads, validates or links the slots.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKadaiItem : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// category, description, imageName, name and target are strings; each is omitted from the
        /// wire when null and reads back as null.
        /// </summary>
        private string _category;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"category", DataFormat=ProtoBuf.DataFormat.Default)]
        public string category
        {
            get { return this._category; }
            set { this._category = value; }
        }
        private string _description;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"description", DataFormat=ProtoBuf.DataFormat.Default)]
        public string description
        {
            get { return this._description; }
            set { this._description = value; }
        }
        /// <summary>
        /// The condition is held as one string that this class does not split or parse; the same
        /// holds for fireConditionCsv at tag 6.
        /// </summary>
        private string _dpmConditionCsv;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"dpmConditionCsv", DataFormat=ProtoBuf.DataFormat.Default)]
        public string dpmConditionCsv
        {
            get { return this._dpmConditionCsv; }
            set { this._dpmConditionCsv = value; }
        }
        /// <summary>
        /// A float in Default format is a fixed four-byte field, so dpmProbability costs five bytes
        /// with its key whenever it is nonzero; no range is enforced on it.
        /// </summary>
        private float _dpmProbability;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"dpmProbability", DataFormat=ProtoBuf.DataFormat.Default)]
        public float dpmProbability
        {
            get { return this._dpmProbability; }
            set { this._dpmProbability = value; }
        }
        /// <summary>
        /// effectDuration is an enum written as the varint of its underlying value; its zero
        /// member, like any zero, is not written.
        /// </summary>
        private FOX3api.ConfigEffectDuration _effectDuration;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"effectDuration", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigEffectDuration effectDuration
        {
            get { return this._effectDuration; }
            set { this._effectDuration = value; }
        }
        private string _fireConditionCsv;
        [ProtoBuf.ProtoMemberAttribute(6, Name=@"fireConditionCsv", DataFormat=ProtoBuf.DataFormat.Default)]
        public string fireConditionCsv
        {
            get { return this._fireConditionCsv; }
            set { this._fireConditionCsv = value; }
        }
        /// <summary>
        /// fireProbability follows fireConditionCsv in the same string-then-float layout as tags 3
        /// and 4, here at tags 6 and 7.
        /// </summary>
        private float _fireProbability;
        [ProtoBuf.ProtoMemberAttribute(7, Name=@"fireProbability", DataFormat=ProtoBuf.DataFormat.Default)]
        public float fireProbability
        {
            get { return this._fireProbability; }
            set { this._fireProbability = value; }
        }
        private string _imageName;
        [ProtoBuf.ProtoMemberAttribute(8, Name=@"imageName", DataFormat=ProtoBuf.DataFormat.Default)]
        public string imageName
        {
            get { return this._imageName; }
            set { this._imageName = value; }
        }
        private string _name;
        [ProtoBuf.ProtoMemberAttribute(9, Name=@"name", DataFormat=ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        /// <summary>
        /// A slot whose distance, rarity and type are all zero writes no bytes, because each field
        /// is at its default; reading it back gives the same zeros, so a zeroed slot and a slot
        /// never set look the same.
        /// </summary>
        private FOX3api.ConfigPlayerParameterDistance _primaryStat1Distance;
        [ProtoBuf.ProtoMemberAttribute(10, Name=@"primaryStat1Distance", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerParameterDistance primaryStat1Distance
        {
            get { return this._primaryStat1Distance; }
            set { this._primaryStat1Distance = value; }
        }
        /// <summary>
        /// Slot rarities are plain ints; the class does not bound them or check them against
        /// ConfigKadaiItemRarity records.
        /// </summary>
        private int _primaryStat1Rarity;
        [ProtoBuf.ProtoMemberAttribute(11, Name=@"primaryStat1Rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int primaryStat1Rarity
        {
            get { return this._primaryStat1Rarity; }
            set { this._primaryStat1Rarity = value; }
        }
        /// <summary>
        /// The type fields of all five primary slots use ConfigPlayerPrimaryParameter, the same
        /// enum type as triggerAction at tag 37.
        /// </summary>
        private FOX3api.ConfigPlayerPrimaryParameter _primaryStat1Type;
        [ProtoBuf.ProtoMemberAttribute(12, Name=@"primaryStat1Type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerPrimaryParameter primaryStat1Type
        {
            get { return this._primaryStat1Type; }
            set { this._primaryStat1Type = value; }
        }
        private FOX3api.ConfigPlayerParameterDistance _primaryStat2Distance;
        [ProtoBuf.ProtoMemberAttribute(13, Name=@"primaryStat2Distance", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerParameterDistance primaryStat2Distance
        {
            get { return this._primaryStat2Distance; }
            set { this._primaryStat2Distance = value; }
        }
        private int _primaryStat2Rarity;
        [ProtoBuf.ProtoMemberAttribute(14, Name=@"primaryStat2Rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int primaryStat2Rarity
        {
            get { return this._primaryStat2Rarity; }
            set { this._primaryStat2Rarity = value; }
        }
        private FOX3api.ConfigPlayerPrimaryParameter _primaryStat2Type;
        [ProtoBuf.ProtoMemberAttribute(15, Name=@"primaryStat2Type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerPrimaryParameter primaryStat2Type
        {
            get { return this._primaryStat2Type; }
            set { this._primaryStat2Type = value; }
        }
        /// <summary>
        /// From tag 16 on, each field key needs two varint bytes instead of one, since 16 × 8 = 128
        /// exceeds the single-byte limit of 127; from slot 3 on, each set field therefore costs one
        /// byte more than the same field in slots 1 and 2.
        /// </summary>
        private FOX3api.ConfigPlayerParameterDistance _primaryStat3Distance;
        [ProtoBuf.ProtoMemberAttribute(16, Name=@"primaryStat3Distance", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerParameterDistance primaryStat3Distance
        {
            get { return this._primaryStat3Distance; }
            set { this._primaryStat3Distance = value; }
        }
        private int _primaryStat3Rarity;
        [ProtoBuf.ProtoMemberAttribute(17, Name=@"primaryStat3Rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int primaryStat3Rarity
        {
            get { return this._primaryStat3Rarity; }
            set { this._primaryStat3Rarity = value; }
        }
        private FOX3api.ConfigPlayerPrimaryParameter _primaryStat3Type;
        [ProtoBuf.ProtoMemberAttribute(18, Name=@"primaryStat3Type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerPrimaryParameter primaryStat3Type
        {
            get { return this._primaryStat3Type; }
            set { this._primaryStat3Type = value; }
        }
        private FOX3api.ConfigPlayerParameterDistance _primaryStat4Distance;
        [ProtoBuf.ProtoMemberAttribute(19, Name=@"primaryStat4Distance", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerParameterDistance primaryStat4Distance
        {
            get { return this._primaryStat4Distance; }
            set { this._primaryStat4Distance = value; }
        }
        private int _primaryStat4Rarity;
        [ProtoBuf.ProtoMemberAttribute(20, Name=@"primaryStat4Rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int primaryStat4Rarity
        {
            get { return this._primaryStat4Rarity; }
            set { this._primaryStat4Rarity = value; }
        }
        private FOX3api.ConfigPlayerPrimaryParameter _primaryStat4Type;
        [ProtoBuf.ProtoMemberAttribute(21, Name=@"primaryStat4Type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerPrimaryParameter primaryStat4Type
        {
            get { return this._primaryStat4Type; }
            set { this._primaryStat4Type = value; }
        }
        /// <summary>
        /// Slot 5 ends at tag 24, and the item's own rarity follows at 25 before the sub slots
        /// begin at 26.
        /// </summary>
        private FOX3api.ConfigPlayerParameterDistance _primaryStat5Distance;
        [ProtoBuf.ProtoMemberAttribute(22, Name=@"primaryStat5Distance", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerParameterDistance primaryStat5Distance
        {
            get { return this._primaryStat5Distance; }
            set { this._primaryStat5Distance = value; }
        }
        private int _primaryStat5Rarity;
        [ProtoBuf.ProtoMemberAttribute(23, Name=@"primaryStat5Rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int primaryStat5Rarity
        {
            get { return this._primaryStat5Rarity; }
            set { this._primaryStat5Rarity = value; }
        }
        private FOX3api.ConfigPlayerPrimaryParameter _primaryStat5Type;
        [ProtoBuf.ProtoMemberAttribute(24, Name=@"primaryStat5Type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerPrimaryParameter primaryStat5Type
        {
            get { return this._primaryStat5Type; }
            set { this._primaryStat5Type = value; }
        }
        private int _rarity;
        [ProtoBuf.ProtoMemberAttribute(25, Name=@"rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int rarity
        {
            get { return this._rarity; }
            set { this._rarity = value; }
        }
        /// <summary>
        /// Sub slots hold a rarity and a ConfigPlayerSubParameter type but, unlike the primary
        /// slots, no distance.
        /// </summary>
        private int _subStat1Rarity;
        [ProtoBuf.ProtoMemberAttribute(26, Name=@"subStat1Rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int subStat1Rarity
        {
            get { return this._subStat1Rarity; }
            set { this._subStat1Rarity = value; }
        }
        /// <summary>
        /// As in the primary slots, the rarity tag comes first and the type tag second: sub slot 2
        /// is tags 28 and 29, and sub slot 3 is tags 30 and 31.
        /// </summary>
        private FOX3api.ConfigPlayerSubParameter _subStat1Type;
        [ProtoBuf.ProtoMemberAttribute(27, Name=@"subStat1Type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerSubParameter subStat1Type
        {
            get { return this._subStat1Type; }
            set { this._subStat1Type = value; }
        }
        private int _subStat2Rarity;
        [ProtoBuf.ProtoMemberAttribute(28, Name=@"subStat2Rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int subStat2Rarity
        {
            get { return this._subStat2Rarity; }
            set { this._subStat2Rarity = value; }
        }
        private FOX3api.ConfigPlayerSubParameter _subStat2Type;
        [ProtoBuf.ProtoMemberAttribute(29, Name=@"subStat2Type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerSubParameter subStat2Type
        {
            get { return this._subStat2Type; }
            set { this._subStat2Type = value; }
        }
        private int _subStat3Rarity;
        [ProtoBuf.ProtoMemberAttribute(30, Name=@"subStat3Rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int subStat3Rarity
        {
            get { return this._subStat3Rarity; }
            set { this._subStat3Rarity = value; }
        }
        private FOX3api.ConfigPlayerSubParameter _subStat3Type;
        [ProtoBuf.ProtoMemberAttribute(31, Name=@"subStat3Type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerSubParameter subStat3Type
        {
            get { return this._subStat3Type; }
            set { this._subStat3Type = value; }
        }
        private int _subStat4Rarity;
        [ProtoBuf.ProtoMemberAttribute(32, Name=@"subStat4Rarity", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int subStat4Rarity
        {
            get { return this._subStat4Rarity; }
            set { this._subStat4Rarity = value; }
        }
        private FOX3api.ConfigPlayerSubParameter _subStat4Type;
        [ProtoBuf.ProtoMemberAttribute(33, Name=@"subStat4Type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerSubParameter subStat4Type
        {
            get { return this._subStat4Type; }
            set { this._subStat4Type = value; }
        }
        /// <summary>
        /// target is free text while targetTeam at tag 35 is an enum; the class does not keep the
        /// two consistent.
        /// </summary>
        private string _target;
        [ProtoBuf.ProtoMemberAttribute(34, Name=@"target", DataFormat=ProtoBuf.DataFormat.Default)]
        public string target
        {
            get { return this._target; }
            set { this._target = value; }
        }
        private FOX3api.ConfigTargetTeam _targetTeam;
        [ProtoBuf.ProtoMemberAttribute(35, Name=@"targetTeam", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigTargetTeam targetTeam
        {
            get { return this._targetTeam; }
            set { this._targetTeam = value; }
        }
        /// <summary>
        /// trialLimit is a plain int; zero is not written, and a negative value would take ten
        /// bytes on the wire.
        /// </summary>
        private int _trialLimit;
        [ProtoBuf.ProtoMemberAttribute(36, Name=@"trialLimit", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int trialLimit
        {
            get { return this._trialLimit; }
            set { this._trialLimit = value; }
        }
        /// <summary>
        /// triggerAction reuses the primary-stat enum type, so adding a member to
        /// ConfigPlayerPrimaryParameter affects both this field and the slot types.
        /// </summary>
        private FOX3api.ConfigPlayerPrimaryParameter _triggerAction;
        [ProtoBuf.ProtoMemberAttribute(37, Name=@"triggerAction", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigPlayerPrimaryParameter triggerAction
        {
            get { return this._triggerAction; }
            set { this._triggerAction = value; }
        }

        /// <summary>
        /// Tags 38 and 39 follow the alphabetical run 1 to 37 and are auto-properties, which
        /// protobuf-net handles exactly like the backed properties; a new member should take tag
        /// 40. This bool is a varint 0 or 1, and false is not written.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(38, Name=@"passiveKadai", DataFormat=ProtoBuf.DataFormat.Default)]
        public bool passiveKadai { get; set; }

        /// <summary>
        /// pos is an enum written as a varint; its key, 39 × 8 = 312, takes two bytes.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(39, Name=@"pos", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public ConfigKadaiPosition pos { get; set; }
    }
}
