/*
 * Protobuf config row that holds a player tactic value under an ID.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigPlayerTacticFallout : IConfigTaggedBaseObject
	{
		[ProtoMember(1)]
		public int id { get; set; }
		[ProtoMember(2)]
		public ConfigTactic playerTactic { get; set; }
	}
}
