/*
 * Protobuf config row that gives a title string to a class ID within a candy category type.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigCandyRebirthClassTitle: IConfigTaggedBaseObject
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public ConfigCandyCategoryType categoryType { get; set; }

        [ProtoMember(3)]
        public int classId { get; set; }

        [ProtoMember(4)]
        public string title { get; set; }
    }
}
