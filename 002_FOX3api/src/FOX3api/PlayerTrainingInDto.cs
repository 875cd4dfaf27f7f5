/*
 * Holds the trained player id, a list of used player ids that stays null unless set, and an
 * isTutorial flag.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PlayerTrainingInDto : BaseInputDto
	{
		public int trainedPlayerInventoryId { get; set; }

		public List<int> usedPlayersInventoryId { get; set; }

		public bool isTutorial { get; set; }
	}
}
