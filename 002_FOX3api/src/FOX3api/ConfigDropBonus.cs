/*
 * Protobuf config of a drop bonus, made of its condition, a bonus unit and a bonus limit.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigDropBonus
    {
        [ProtoMember(1)]
        public DropBonusCondition dropBonusCondition { get; set; }
        [ProtoMember(2)]
        public int bonusUnit { get; set; }
        [ProtoMember(3)]
        public int bonusLimit { get; set; }
    }
}
