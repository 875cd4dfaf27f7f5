using System.Collections.Generic;
using FOX3api;
using ProtoBuf;

/// <summary>
/// The sound table as the client keeps it: BGM and SE by id, which BGM each screen plays, which SE
/// each event plays, and each team's chant.
/// </summary>
[ProtoContract]
public class ClientSound
{
    [ProtoMember(1)]
    public Dictionary<int, ConfigBGM> configBGM { get; set; }

    [ProtoMember(2)]
    public Dictionary<int, ConfigSE> configSE { get; set; }

    [ProtoMember(3)]
    public List<ConfigScreenToBGM> configScreenToBGM { get; set; }

    [ProtoMember(4)]
    public List<ConfigEventToSE> configEventToSE { get; set; }

    [ProtoMember(5)]
    public List<ConfigChant> configChant { get; set; }
}
