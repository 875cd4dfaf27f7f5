/*
 * Adds a list of UpgradedKadai to the EndComMatchOutDto results.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class EndExhibitionDivisionMatchOutDto : EndComMatchOutDto
	{
		public List<UpgradedKadai> upgradedKadaiList { get; set; }
	}
}
