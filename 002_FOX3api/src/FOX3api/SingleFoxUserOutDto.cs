/*
 * A TokenOutputDto plus one FoxUser; many output DTOs in this namespace derive from it.
 */
namespace FOX3api
{
	public class SingleFoxUserOutDto : TokenOutputDto
	{
		public FoxUser foxUser { get; set; }
	}
}
