/*
 * Protobuf record of the textures, fonts, font colours, letter case and number placements used to
 * dress a player in one kit.
 */
using ProtoBuf;

[ProtoContract]
public class ClientPlayerTeamKit 
{
  /// <summary>
  /// Tags go up in steps of ten and are each field's identity on the wire, so renumbering one
  /// breaks data already serialized with the old tag.
  /// </summary>
  [ProtoMember(10)]
  public string JerseyTexture { get; set; }
  [ProtoMember(20)]
  public string ShortsTexture { get; set; }
  [ProtoMember(30)]
  public string ShoeTexture { get; set; }
  [ProtoMember(40)]
  public string CrestTexture { get; set; }
  [ProtoMember(50)]
  public string JerseyNameFont { get; set; }
  /// <summary>
  /// Each font field is followed by its own colour field, and the name font also has a letter-case
  /// setting.
  /// </summary>
  [ProtoMember(60)]
  public UnityColor JerseyNameFontColor { get; set; }
  [ProtoMember(70)]
  public PlayerJerseyNameFontCase JerseyNameFontCase { get; set; }
  [ProtoMember(80)]
  public string JerseyNumberBackFont { get; set; }
  [ProtoMember(90)]
  public UnityColor JerseyNumberBackFontColor { get; set; }
  [ProtoMember(100)]
  public PlayerJerseyFrontNumberPlacement JerseyNumberFrontPlacement { get; set; }
  [ProtoMember(110)]
  public string JerseyNumberFrontFont { get; set; }
  [ProtoMember(120)]
  public UnityColor JerseyNumberFrontFontColor { get; set; }
  [ProtoMember(130)]
  public PlayerShortsNumberPlacement ShortsNumberPlacement { get; set; }
  [ProtoMember(140)]
  public string ShortsNumberFont { get; set; }
  [ProtoMember(150)]
  public UnityColor ShortsNumberFontColor { get; set; }
}
