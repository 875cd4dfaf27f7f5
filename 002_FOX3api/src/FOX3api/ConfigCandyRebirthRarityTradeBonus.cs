/*
 * Protobuf config row that ties a string of condition IDs to an active target ID.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigCandyRebirthRarityTradeBonus: IConfigTaggedBaseObject
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public string conditionIdCsv { get; set; }

        [ProtoMember(3)]
        public int activeTargetId { get; set; }
    }
}
