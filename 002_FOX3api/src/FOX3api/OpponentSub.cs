/*
 * Describes one substitution by the inventory ids of the player coming in and the player going
 * out.
 */
namespace FOX3api
{
	public class OpponentSub
	{
		public int inInvId { get; set; }

		public int outInvId { get; set; }
	}
}
