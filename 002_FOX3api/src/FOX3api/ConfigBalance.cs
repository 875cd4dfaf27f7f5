/*
 * Seven balance values 0 to 6; the last three add GK to FORWARD, MIDFIELD and DEFENSE.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract()]
    public enum ConfigBalance
    {
        FORWARD = 0,
        GK = 1,
        MIDFIELD = 2,
        DEFENSE = 3,
        FORWARD_GK = 4,
        MIDFIELD_GK = 5,
        DEFENSE_GK = 6
    }
}
