/*
 * Protobuf-net contract for global PvP settings; unlike the league classes, it does not derive
 * from ConfigBaseObject.
 */
using ProtoBuf;
namespace FOX3api
{
	[ProtoContract]
	public class ConfigPvpStatic
	{
		[ProtoMember(1)]
		public float autoMatchCoeff { get; set; }

		[ProtoMember(2)]
		public int levelToUnlockPvp { get; set; }

		/// <summary>
		/// The date is kept as a raw string; no parsing or format check happens here.
		/// </summary>
		[ProtoMember(3)]
		public string pvpOriginDate { get; set; }

		[ProtoMember(4)]
		public int pvpSeasonLengthInDays { get; set; }

		[ProtoMember(5)]
		public int maxNumberOfMatchesPerDay { get; set; }

		[ProtoMember(6)]
		public int pvpDayLengthInMinutes { get; set; }
	}
}
