/*
 * Log entry with category, subcategory, event type, an untyped message object and a long
 * timestamp.
 */
namespace FOX3api {
	public class LogEvent
    {
        public ICategory category { get; set; }
        public EventType eventType { get; set; }
        public object message { get; set; }
        public ISubcategory subcategory { get; set; }
        public long ts { get; set; }
    }
}
