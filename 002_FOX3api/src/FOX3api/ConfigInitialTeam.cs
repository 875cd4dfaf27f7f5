/*
 * Declares a separate protobuf-net contract type that adds no fields to ConfigBaseMatch.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigInitialTeam : ConfigBaseMatch
    {
    }
}
