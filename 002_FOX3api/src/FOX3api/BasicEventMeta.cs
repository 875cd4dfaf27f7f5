/*
 * An integer eventId plus five string properties for images and a webview, all null by default.
 */
namespace FOX3api
{
	public class BasicEventMeta
	{
		public string bannerImage { get; set; }
		public string buttonImage { get; set; }

		public int eventId { get; set; }

		public string eventImage { get; set; }
		public string topImage { get; set; }
		public string webview { get; set; }
	}
}
