/*
 * Builds on SetPasswordInDto, so it also carries password, and adds device fields and
 * transferedUid.
 */
namespace FOX3api
{
	public class RegisterNewDeviceInDto : SetPasswordInDto
	{
		public DeviceType deviceType { get; set; }

		public string eaDeviceId { get; set; }

		public string hardwareId { get; set; }

		public string transferedUid { get; set; }
	}
}
