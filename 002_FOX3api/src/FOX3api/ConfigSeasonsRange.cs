/*
 * Protobuf pair holding the minimum and maximum asset season numbers.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigSeasonsRange
    {
        [ProtoMember(1)]
        public int minAssetSeason { get; set; }
        [ProtoMember(2)]
        public int maxAssetSeason { get; set; }
    }
}
