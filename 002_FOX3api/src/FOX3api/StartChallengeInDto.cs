/*
 * Holds a storyId plus a list of KadaiSelectedForTraining entries that stays null unless set.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class StartChallengeInDto : BaseInputDto
	{
		public List<KadaiSelectedForTraining> kadaisSelectedForTraining { get; set; }

		public int storyId { get; set; }
	}
}
