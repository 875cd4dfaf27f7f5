/*
 * Display locations for protobuf-net; WINDOW_FRONT follows OVERLAY = 2 and so is 3.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract()]
    public enum ConfigDspLocationType
    {
        STANDARD = 0,
        DIALOG = 1,
        OVERLAY = 2,
        WINDOW_FRONT
    }
}
