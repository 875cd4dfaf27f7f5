/*
 * Protobuf record with id at tag 1, levelDescription at 2 and levelType at 3; a reader matches
 * fields by tag number, not by name.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigPvpOpponentLevel : IConfigTaggedBaseObject
	{
		[ProtoMember(1)]
		public int id { get; set; }

		[ProtoMember(2)]
		public string levelDescription { get; set; }

		[ProtoMember(3)]
		public ConfigPvpOpponentLevelType levelType { get; set; }
	}
}
