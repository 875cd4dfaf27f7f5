/*
 * Event list kinds; CAMPAIGN through SPECIAL continue from STANDARD = 3 as 4 to 7.
 */
namespace FOX3api
{
	public enum ConfigEventListType
	{
		NONE=0,
		PICKUP=1,
		FEATURED=2,
		STANDARD=3,
		CAMPAIGN,
		EVENT,
		PERMANENT,
		SPECIAL
	}
}
