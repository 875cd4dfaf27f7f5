/*
 * Protobuf config row that ties a class title ID to a candy count.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigCandyRebirthCondition: IConfigTaggedBaseObject
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public int classTitleId { get; set; }

        [ProtoMember(3)]
        public int candyCount { get; set; }
    }
}
