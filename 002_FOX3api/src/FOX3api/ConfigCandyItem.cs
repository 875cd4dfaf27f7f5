/*
 * Protobuf config entry for a candy item: its ID, amount, display texts, image name and the ID of
 * the candy title it links to.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigCandyItem: IConfigItem, IConfigTaggedBaseObject
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public int amount { get; set; }

        [ProtoMember(3)]
        public string description { get; set; }

        [ProtoMember(4)]
        public string subdescription { get; set; }

        [ProtoMember(5)]
        public string imageName { get; set; }

        [ProtoMember(6)]
        public int candyTitleId { get; set; }
    }
}
