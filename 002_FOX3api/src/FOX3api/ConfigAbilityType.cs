/*
 * Ability kinds for protobuf-net; kadai has no initializer and so takes 2.
 */
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract()]
    public enum ConfigAbilityType
    {
        ORDER = 0,
        UNIQUE = 1,
        kadai
    }
}
