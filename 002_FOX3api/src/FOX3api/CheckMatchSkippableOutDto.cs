/*
 * Holds a single flag, skippable, over AbstractOutputDto.
 */
namespace FOX3api
{
	public class CheckMatchSkippableOutDto : AbstractOutputDto
	{
		public bool skippable { get; set; }
	}
}
