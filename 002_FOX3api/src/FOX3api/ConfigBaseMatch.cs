/*
 * Protobuf base for match configs that adds team metadata and team player lists to
 * ConfigRangeRewards. The tags 0x64 and 0x65 are subtypes 100 and 101.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api {
	[ProtoContract]
	[ProtoInclude(0x64, typeof(ConfigInitialTeam))]
	[ProtoInclude(0x65, typeof(ConfigPvp))]
	public class ConfigBaseMatch : ConfigRangeRewards
    {
        [ProtoMember(1)] public List<ConfigTeamItemMeta> configTeamItemMeta { get; set; }
        [ProtoMember(2)] public List<ConfigTeamItemPlayers> configTeamItemPlayers { get; set; }
    }
}
