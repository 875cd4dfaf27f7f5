/*
 * Difficulty choice that extends the basic choice with CSV strings of condition and league ids. It
 * also carries the same limit fields as ConfigCountLimitedEvent.
 */
namespace FOX3api
{
    public class ConfigDivergenceDifficulty : ConfigDivergenceBasicChoice
    {
        public string conditionsIdCSV { get; set; }

        public string leaguesIdCSV { get; set; }

        public int limit { get; set; }

        public ConfigLimitType limitType { get; set; }

        public int resetDeltaTimeFromMidnight { get; set; }
    }
}
