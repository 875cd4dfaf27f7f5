/*
 * Holds a single language name string.
 */
namespace FOX3api {
	public class Language {
		public string name { get; set; }
	}
}
