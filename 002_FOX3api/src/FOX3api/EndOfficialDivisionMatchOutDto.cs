/*
 * Extends EndComMatchOutDto with an area reward, a ClearedType, navigator comment and image
 * strings, and nextDivisionId.
 */
namespace FOX3api
{
	public class EndOfficialDivisionMatchOutDto : EndComMatchOutDto
	{
		public PlayersAndItemsReward areaReward { get; set; }

		public ClearedType clearedType { get; set; }

		public string navigatorComment { get; set; }

		public string navigatorImage { get; set; }

		public int nextDivisionId { get; set; }
	}
}
