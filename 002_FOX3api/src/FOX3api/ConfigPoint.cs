/*
 * Three point kinds with values 0 to 2, serialized through protobuf-net.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigPoint
	{
		SCOUT = 0,
		TRAINING = 1,
		FIFA = 2
	}
}
