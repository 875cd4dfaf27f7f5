/*
 * BasicKadai that records a primary player parameter as its kadaiType.
 */
namespace FOX3api 
{
	public class DroppedKadai : BasicKadai 
	{
		public ConfigPlayerPrimaryParameter kadaiType { get; set; }
	}
}
