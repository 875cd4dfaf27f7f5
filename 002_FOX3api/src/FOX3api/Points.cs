/*
 * Three integer point balances: fifa, scout and training.
 */
namespace FOX3api
{
	public class Points : AbstractChangeableObject
	{
		public int fifa { get; set; }

		public int scout { get; set; }

		public int training { get; set; }

		public Points()
		{
		}
	}
}
