/*
 * Three kinds for protobuf-net: TRAINING = 0, REST = 1, MATCH = 2.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum TrainingType
	{
		TRAINING = 0,
		REST = 1,
		MATCH = 2
	}
}
