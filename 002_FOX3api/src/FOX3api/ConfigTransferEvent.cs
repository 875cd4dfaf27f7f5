/*
 * Event config that adds only a float coefficient to ConfigEventMeta.
 */
namespace FOX3api
{
	public class ConfigTransferEvent : ConfigEventMeta
	{	
	    public float coefficient { get; set; }
	}
}
