/*
 * Protobuf config row for a rebirth requirement: upgrade and trade-bonus condition IDs held as
 * strings, a distribution bonus and an active target ID.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigCandyRebirthRequirement: IConfigTaggedBaseObject
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public string upgradeConditionIdCsv { get; set; }

        [ProtoMember(3)]
        public int distributionBonus { get; set; }

        [ProtoMember(4)]
        public string tradeBonusConditionIdCsv { get; set; }

        [ProtoMember(5)]
        public int activeTargetId { get; set; }
    }
}
