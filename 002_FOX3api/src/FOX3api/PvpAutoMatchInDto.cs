/*
 * Carries autoMatchToken, the same string field PvpPrepareAutoMatchOutDto outputs.
 */
namespace FOX3api
{
	public class PvpAutoMatchInDto : BaseInputDto
	{
		public string autoMatchToken { get; set; }
	}
}
