/*
 * Empty protobuf contract; it declares nothing beyond ConfigBaseObject.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigRangeRewardTable : ConfigBaseObject
	{
	}
}
