/*
 * Maps a rarity id to a bonus TP amount as a protobuf-net contract, with an empty public
 * constructor for deserialization.
 */
namespace FOX3api
{
	using ProtoBuf;

	[ProtoContract]
	public class ConfigTransferKadaiTrainingPoints
	{
		[ProtoMember(1)]
		public int masterBonusTP { get; set; }

		[ProtoMember(2)]
		public int raretyId { get; set; }

		public ConfigTransferKadaiTrainingPoints()
		{
		}
	}
}
