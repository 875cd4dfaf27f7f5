/*
 * Event config carrying a training event type and a float coefficient.
 */
namespace FOX3api
{
	public class ConfigTrainingEvent : ConfigEventMeta
	{
	    public float coefficient { get; set; }
	    public ConfigTrainingEventType eventType { get; set; }
	}
}
