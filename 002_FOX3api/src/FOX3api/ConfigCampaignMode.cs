/*
 * Five campaign modes with explicit values 0 to 4, CONSTANT being the default.
 */
namespace FOX3api
{
	public enum ConfigCampaignMode
	{
		CONSTANT=0,
		NORMAL=1,
		CONSECUTIVE=2,
		MONTHLY=3,
		MONTHLY_SKIP=4
	}
}
