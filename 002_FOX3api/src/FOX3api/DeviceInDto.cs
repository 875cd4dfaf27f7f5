/*
 * Carries clientVersion, a DeviceType, eaDeviceId and an isFirstTimeDownload flag.
 */
namespace FOX3api
{
	public class DeviceInDto : BaseInputDto
	{
		public string clientVersion { get; set; }

		public DeviceType deviceType { get; set; }

		public string eaDeviceId { get; set; }

		public bool isFirstTimeDownload { get; set; }
	}
}
