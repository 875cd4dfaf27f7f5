/*
 * Protobuf record of a team's colour pairs, per-kit textures and goalie glove texture.
 */
using ProtoBuf;

[ProtoContract]
public class ClientPlayerTeam
{
  [ProtoMember(15)]
  public ClientPlayerTeamColor[] TeamColors;
  [ProtoMember(30)]
  public ClientPlayerTeamKit[] ClientPlayerTeamKits;
  [ProtoMember(40)]
  public string GoalieHomeGloveTexture;
}
