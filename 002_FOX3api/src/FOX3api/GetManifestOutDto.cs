/*
 * Adds default and supported Languages, manifestUrlBase, and one news URL plus a string-keyed map
 * of them.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class GetManifestOutDto : AbstractOutputDto
	{
		public Language defaultLanguage { get; set; }

		public string downloadNewsUrl { get; set; }

		public Dictionary<string, string> downloadNewsUrls { get; set; }

		public string manifestUrlBase { get; set; }

		public List<Language> supportedLanguages { get; set; }
	}
}
