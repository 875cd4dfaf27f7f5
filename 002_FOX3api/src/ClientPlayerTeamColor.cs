/*
 * Protobuf pair of Unity colours that together make one team colour entry.
 */
using ProtoBuf;

[ProtoContract]
public class ClientPlayerTeamColor
{
  [ProtoMember(10)]
  public UnityColor Color1;
  [ProtoMember(20)]
  public UnityColor Color2;
}
