/*
 * Deck layout: captainInvId, formationId, the playersInvIdToPositions map and the
 * substitutesByInvId list.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class DeckBaseInDto : BaseInputDto
	{
		public int captainInvId { get; set; }

		public int formationId { get; set; }

		public Dictionary<int, int> playersInvIdToPositions { get; set; }

		public List<int> substitutesByInvId { get; set; }
	}
}
