/*
 * Cost kinds for a protobuf-net contract; FREE and TECH_POINT continue the sequence as 6 and 7.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract()]
    public enum ConfigCostType
    {
        COINS = 0,
        SCOUT = 1,
        FIFA = 2,
        TRAINING = 3,
        TICKET = 4,
        PLAYER = 5,
        FREE,
        TECH_POINT
    }
}
