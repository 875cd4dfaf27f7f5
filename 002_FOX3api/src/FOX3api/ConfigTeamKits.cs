/*
 * Protobuf-net wrapper holding a list of team kit entries under tag 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigTeamKits
	{
		/// <summary>
		/// Protobuf-net does not write an empty list, so after loading this property can be null
		/// rather than empty.
		/// </summary>
		[ProtoMember(1)]
		public List<ConfigTeamKit> configTeamKit { get; set; }
	}
}
