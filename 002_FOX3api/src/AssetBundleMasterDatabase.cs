/*
 * Protobuf contract mapping integer team IDs to client team kit and player team asset records.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public class AssetBundleMasterDatabase
{
  [ProtoMember(10)]
  public Dictionary<int, ClientTeamKit> ClientTeamKits { get; set; }

  [ProtoMember(20)]
  public Dictionary<int, ClientPlayerTeam> ClientPlayerTeams { get; set; }
}
