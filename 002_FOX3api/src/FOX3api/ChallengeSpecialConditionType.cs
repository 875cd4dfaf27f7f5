/*
 * The same ten members and values 0 to 9 as ActivatableCheckType, marked as a protobuf-net
 * contract so it can be serialized.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ChallengeSpecialConditionType
	{
		TRAINING = 0,
		TRAINING_SUCCESSES = 1,
		EXCELLENTS = 2,
		CONSEC_TRAININGS = 3,
		CONSEC_NO_ACCIDENTS = 4,
		CONSEC_TRAINING_SUCCESSES = 5,
		CONSEC_EXCELLENTS = 6,
		WIN_MATCHES = 7,
		WIN_MATCHES_BY_SHUTOUT = 8,
		WIN_MATCHES_BY_3_DIFF = 9
	}
}
