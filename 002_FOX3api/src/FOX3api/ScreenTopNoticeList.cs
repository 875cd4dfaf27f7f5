/*
 * A typed list of screen top notices with a long last-update timestamp.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class ScreenTopNoticeList
	{
		public long lastUpdateTs { get; set; }

		public List<ScreenTopNotice> screenTopNotices { get; set; }

		public ScreenTopNoticeType type { get; set; }

		public ScreenTopNoticeList()
		{
		}
	}
}
