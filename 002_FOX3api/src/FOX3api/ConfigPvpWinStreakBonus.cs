/*
 * Protobuf record holding division, leagueId, winStreaks and the float winStreaksCoeff, tagged 1
 * to 4.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigPvpWinStreakBonus
	{
		[ProtoMember(1)]
		public int division { get; set; }

		[ProtoMember(2)]
		public int leagueId { get; set; }

		[ProtoMember(3)]
		public int winStreaks { get; set; }

		[ProtoMember(4)]
		public float winStreaksCoeff { get; set; }
	}
}
