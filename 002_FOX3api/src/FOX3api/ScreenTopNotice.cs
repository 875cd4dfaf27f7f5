/*
 * A categorized notice tied to one player inventory id, carrying from and to values as strings.
 */
namespace FOX3api
{
	public class ScreenTopNotice
	{
		public NoticeCategoryType category { get; set; }

		public string fromValue { get; set; }

		public int playerInvId { get; set; }

		public string toValue { get; set; }

		public ScreenTopNotice()
		{
		}
	}
}
