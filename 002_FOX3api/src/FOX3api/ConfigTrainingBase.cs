/*
 * Holds training tuning values as a protobuf-net contract: base percentages for big and super
 * success, coefficients that scale XP and TP, and a skill lottery hit count.
 */
namespace FOX3api
{
	using ProtoBuf;

	[ProtoContract]
	public class ConfigTrainingBase
	{
		/// <summary>
		/// The ProtoMember numbers fix the wire format, so renumbering a property breaks data
		/// already written with these tags.
		/// </summary>
		[ProtoMember(1)]
		public float bigSuccessBasePercentage { get; set; }

		[ProtoMember(2)]
		public float inheritanceXpCoefficient { get; set; }

		[ProtoMember(3)]
		public int skillLotteryHitCount { get; set; }

		[ProtoMember(4)]
		public float superSuccessBasePercentage { get; set; }

		[ProtoMember(5)]
		public float tpCoefficientByLevel { get; set; }

		[ProtoMember(6)]
		public float tpCoefficientBySkillLevel { get; set; }

		[ProtoMember(7)]
		public float xpCoefficientByLevel { get; set; }

		[ProtoMember(8)]
		public float xpCoefficientBySamePosition { get; set; }
	}
}
