/*
 * Achievement event config: count-limited event settings plus a string type.
 */
namespace FOX3api
{
    public class ConfigAchievementEvent : ConfigCountLimitedEvent
    {
        public string type { get; set; }
    }
}
