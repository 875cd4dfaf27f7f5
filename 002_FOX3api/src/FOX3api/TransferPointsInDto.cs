/*
 * Input DTO with an origin uid and a password, both strings.
 */
namespace FOX3api
{
	public class TransferPointsInDto : BaseInputDto
	{
		public string originUid { get; set; }

		public string password { get; set; }
	}
}
