/*
 * Id paired with an expiration value stored as a long.
 */
namespace FOX3api 
{
	public class DurationManager 
	{
		public long expiration { get; set; }
		public int id { get; set; }
	}
}
