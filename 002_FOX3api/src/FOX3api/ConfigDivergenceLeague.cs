/*
 * League choice that references condition ids and entry stage ids as CSV strings.
 */
namespace FOX3api
{
    public class ConfigDivergenceLeague : ConfigDivergenceBasicChoice
    {
        public string conditionsIdCSV { get; set; }

        public string entryStagesIdCSV { get; set; }
    }
}
