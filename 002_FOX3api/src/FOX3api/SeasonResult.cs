/*
 * Season results 0 to 2; DREW, LOSED and WON continue as 3 to 5.
 */
namespace FOX3api
{
	public enum SeasonResult
	{
		PROMOTION=0,
		DEMOTION=1,
		STAY=2,
		DREW,
		LOSED,
		WON
	}
}
