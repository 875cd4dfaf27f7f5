/*
 * Empty protobuf-net config base; ConfigTeamItemMeta is its subtype under tag 100.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	[ProtoInclude(100, typeof(ConfigTeamItemMeta))]
	public class ConfigTeamMetaBase : ConfigBaseObject
	{
	}
}
