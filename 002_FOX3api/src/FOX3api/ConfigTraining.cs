/*
 * Protobuf container of training tables. Tags 1 to 8 hold rebirth data: seven coefficient or
 * effect lists plus the single ConfigRebirthParameters at 6. Tag 9 holds ConfigTrainingBase and
 * tag 10 the ConfigTrainingRarityBonus list.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigTraining : ConfigBaseLocalization
	{
		[ProtoMember(1)]
		public List<ConfigRebirthCostGradeCoefficient> configRebirthCostGradeCoefficient { get; set; }

		/// <summary>
		/// The property name says Rarity while the element type says Stars; tags 5 and 8 pair the
		/// same way. Serialization goes by tag and type only.
		/// </summary>
		[ProtoMember(2)]
		public List<ConfigRebirthCostStarsCoefficient> configRebirthCostRarityCoefficient { get; set; }

		[ProtoMember(3)]
		public List<ConfigRebirthEffect> configRebirthEffect { get; set; }

		[ProtoMember(4)]
		public List<ConfigRebirthMaterialGradeCoefficient> configRebirthMaterialGradeCoefficient { get; set; }

		[ProtoMember(5)]
		public List<ConfigRebirthMaterialStarsCoefficient> configRebirthMaterialRarityCoefficient { get; set; }

		[ProtoMember(6)]
		public ConfigRebirthParameters configRebirthParameters { get; set; }

		[ProtoMember(7)]
		public List<ConfigRebirthTargetGradeCoefficient> configRebirthTargetGradeCoefficient { get; set; }

		[ProtoMember(8)]
		public List<ConfigRebirthTargetStarsCoefficient> configRebirthTargetRarityCoefficient { get; set; }

		[ProtoMember(9)]
		public ConfigTrainingBase configTrainingBase { get; set; }

		[ProtoMember(10)]
		public List<ConfigTrainingRarityBonus> configTrainingRarityBonus { get; set; }
	}
}
