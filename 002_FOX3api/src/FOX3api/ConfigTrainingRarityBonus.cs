/*
 * Describes training and evolution settings for one rarity as a protobuf-net contract: XP bounds,
 * coach XP, evolution coefficients, cost and penalty, a lottery bonus and TP cost values.
 */
namespace FOX3api
{
	using ProtoBuf;

	[ProtoContract]
	public class ConfigTrainingRarityBonus
	{
		[ProtoMember(1)]
		public int coachXp { get; set; }

		[ProtoMember(2)]
		public int evolutionBaseValue { get; set; }

		[ProtoMember(3)]
		public float evolutionCoeffDifferentFifaId { get; set; }

		[ProtoMember(4)]
		public float evolutionCoeffSameFifaId { get; set; }

		[ProtoMember(5)]
		public int evolutionCost { get; set; }

		[ProtoMember(6)]
		public int evolutionFailedLevelPenaltyPerc { get; set; }

		/// <summary>
		/// maxXp and minXp are independent fields, and nothing here keeps minXp at or below maxXp.
		/// </summary>
		[ProtoMember(7)]
		public int maxXp { get; set; }

		[ProtoMember(8)]
		public int minXp { get; set; }

		[ProtoMember(9)]
		public int rarity { get; set; }

		[ProtoMember(10)]
		public int skillLotteryBonus { get; set; }

		[ProtoMember(11)]
		public int tpBaseCostLimitBreak { get; set; }

		[ProtoMember(12)]
		public float tpExtraCoefficient { get; set; }
	}
}
