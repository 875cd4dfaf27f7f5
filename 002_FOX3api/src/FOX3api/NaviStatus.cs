namespace FOX3api
{
	/// <summary>
	/// Explicit values matter if the status is stored or sent as an integer.
	/// </summary>
	public enum NaviStatus {
		//普通赛
		PVP_STAT = 0,
		//杯赛
		PVP_QUALIFICATION = 1,
	}
}
