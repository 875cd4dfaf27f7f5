/*
 * Input DTO with a KadaiSelectedForTraining, settingsId, storyId and turn number.
 */
namespace FOX3api
{
	public class KadaiTrainingInDto : BaseInputDto
	{
		public KadaiSelectedForTraining selectedKadai { get; set; }

		public int settingsId { get; set; }

		public int storyId { get; set; }

		public int turn { get; set; }
	}
}
