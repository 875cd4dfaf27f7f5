/*
 * Protobuf-net contract grouping a team id with its list of kit records.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigTeamKit
	{
		[ProtoMember(1)]
		public List<ConfigKit> configKit { get; set; }

		[ProtoMember(2)]
		public int teamId { get; set; }
	}
}
