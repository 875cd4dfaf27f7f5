/*
 * Extends BaseInputDto with a chosen team id, device fields, a user name and two account strings,
 * newAccountToken and oldUserId.
 */
namespace FOX3api
{
	public class NewUserInDto : BaseInputDto
	{
		public int chosenTeamId { get; set; }

		public DeviceType deviceType { get; set; }

		public string eaDeviceId { get; set; }

		public string hardwareId { get; set; }

		public string userName { get; set; }

		public string newAccountToken { get; set; }

		public string oldUserId { get; set; }
	}
}
