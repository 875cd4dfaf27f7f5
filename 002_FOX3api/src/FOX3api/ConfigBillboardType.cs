namespace FOX3api
{
	/// <summary>
	/// The time of day decides which billboard variant is shown.
	/// </summary>
	public enum ConfigBillboardType
	{
		DAY=0,      //! 昼
		EVENING=1,  //! タ方
		NIGHT=2 	//! 夜
	}
}
