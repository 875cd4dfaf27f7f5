/*
 * Pairs a skill level with a lottery size, stored under protobuf-net tags 1 and 2.
 */
namespace FOX3api
{
	using ProtoBuf;

	[ProtoContract]
	public class ConfigTrainingSkillLottery
	{
		[ProtoMember(1)]
		public int lotterySize { get; set; }

		[ProtoMember(2)]
		public int skillLevel { get; set; }
	}
}
