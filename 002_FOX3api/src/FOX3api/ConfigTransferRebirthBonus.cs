/*
 * Protobuf config pair of a grade and its integer coefficient.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigTransferRebirthBonus
    {
        [ProtoMember(1)]
        public int grade { get; set; }
        [ProtoMember(2)]
        public int coefficient { get; set; }
    }
}
