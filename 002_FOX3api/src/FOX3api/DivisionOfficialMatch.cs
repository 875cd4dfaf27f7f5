/*
 * Bundles one official match config with its opponent and its match result.
 */
namespace FOX3api 
{
	public class DivisionOfficialMatch 
    {
		public ConfigDivisionOfficialMatch config { get; set; }
		public SimpleMatchResult matchResult { get; set; }
		public PublicUser opponent { get; set; }
	}
}
