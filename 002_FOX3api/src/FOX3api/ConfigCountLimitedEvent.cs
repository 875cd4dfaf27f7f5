/*
 * Event settings base that adds a numeric limit, its limit type and a reset offset from midnight.
 */
namespace FOX3api
{
    public class ConfigCountLimitedEvent : ConfigEventMeta
    {
        public int limit { get; set; }

        public ConfigLimitType limitType { get; set; }

        public int resetDeltaTimeFromMidnight { get; set; }
    }
}
