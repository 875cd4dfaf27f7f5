/*
 * Protobuf config row that gives an ovrBonus value for an ID.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigCandyRebirthOvrBonus: IConfigTaggedBaseObject
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public int ovrBonus { get; set; }
    }
}
