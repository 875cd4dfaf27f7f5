/*
 * Pairs a kadaiId with a playerInvId, and both default to zero.
 */
namespace FOX3api
{
	public class BasicKadai : AbstractChangeableObject
	{
		public int kadaiId { get; set; }

		public int playerInvId { get; set; }
	}
}
