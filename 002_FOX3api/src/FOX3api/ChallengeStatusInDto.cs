/*
 * Carries activatedSpecials, a List of int, plus the inherited eventsMd5.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class ChallengeStatusInDto : BaseInputDto
	{
		public List<int> activatedSpecials { get; set; }
	}
}
