/*
 * Holds current and expired Present lists plus one int per PresentType, on top of TokenOutputDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PresentsOutDto : TokenOutputDto
	{
		public List<Present> expiredPresents { get; set; }
		public List<Present> presents { get; set; }
		public Dictionary<PresentType, int> presentSize { get; set; }
	}
}
