/*
 * A TokenOutputDto that carries a list of GetPublicProfileOutDto results.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class MultiPublicUserOutDto : TokenOutputDto
	{
		public List<GetPublicProfileOutDto> publicUsers { get; set; }
	}
}
