/*
 * Abstract base that supplies a client id string; its protected constructor lets only subclasses
 * create it.
 */
namespace FOX3api
{
	public abstract class SimpleObject
	{
		public string clientId { get; set; }

		protected SimpleObject()
		{
		}
	}
}
