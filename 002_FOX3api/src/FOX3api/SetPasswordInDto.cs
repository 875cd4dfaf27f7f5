/*
 * Holds a single password string input, and RegisterNewDeviceInDto inherits it.
 */
namespace FOX3api
{
	public class SetPasswordInDto : BaseInputDto
	{
		public string password { get; set; }
	}
}
