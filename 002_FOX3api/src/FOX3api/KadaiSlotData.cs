/*
 * Places a kadai on a player inventory id in a given slot.
 */
namespace FOX3api 
{
	public class KadaiSlotData 
	{
		public int kadaiId { get; set; }
		public int playerInvId { get; set; }
		public int slotId { get; set; }
	}   
}
