/*
 * Protobuf config row that links a player's primary stat to a team tactic.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigPlayerTactic : IConfigTaggedBaseObject
	{
		[ProtoMember(1)]
		public int id { get; set; }
		[ProtoMember(2)]
		public ConfigPlayerPrimaryParameter primaryStat {get;set;}
		[ProtoMember(3)]
		public ConfigTactic teamTactic { get; set; }
	}
}
