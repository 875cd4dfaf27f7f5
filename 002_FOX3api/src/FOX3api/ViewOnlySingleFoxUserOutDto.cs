/*
 * Carries both the inherited foxUser and a separate FoxUser in foxUserPreview.
 */
namespace FOX3api
{
	public class ViewOnlySingleFoxUserOutDto : SingleFoxUserOutDto
	{
		public FoxUser foxUserPreview { get; set; }
	}
}
