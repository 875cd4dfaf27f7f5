/*
 * Single notice type, PLAYER_TOP_NOTICE = 0, which is also the default value.
 */
namespace FOX3api
{
	public enum ScreenTopNoticeType
	{
		PLAYER_TOP_NOTICE = 0
	}
}
