/*
 * Extends AbstractOutputDto with a single string, newAccountToken.
 */
namespace FOX3api
{
	public class preResetAccountOutDto : AbstractOutputDto
	{
		public string newAccountToken { get; set; }
	}
}
