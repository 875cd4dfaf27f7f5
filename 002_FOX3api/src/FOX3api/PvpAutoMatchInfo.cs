/*
 * Holds one string, hashTag; PvpHomeDetailDto carries it as autoMatchInfo.
 */
namespace FOX3api
{
	public class PvpAutoMatchInfo
	{
		public string hashTag { get; set; }
	}
}
