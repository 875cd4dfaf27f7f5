/*
 * Carries two token strings, and both stay null until they are set.
 */
namespace FOX3api
{
	public class Auth : AbstractChangeableObject
	{
		public string csToken { get; set; }

		public string token { get; set; }
	}
}
