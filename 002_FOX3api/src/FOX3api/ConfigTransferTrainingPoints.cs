/*
 * Gives a base TP amount and a per-level bonus for one rarity level, stored under protobuf-net
 * tags 1 to 3.
 */
namespace FOX3api
{
	using ProtoBuf;

	[ProtoContract]
	public class ConfigTransferTrainingPoints
	{
		[ProtoMember(1)]
		public int baseTP { get; set; }

		[ProtoMember(2)]
		public int bonusPerLv { get; set; }

		[ProtoMember(3)]
		public int raretyLevel { get; set; }

		public ConfigTransferTrainingPoints()
		{
		}
	}
}
