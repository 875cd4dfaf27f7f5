/*
 * Mutable amount of recovery items with an expiry stored as a long.
 */
using ProtoBuf;

namespace FOX3api {
	public class ExpireRecoveryItem : AbstractChangeableObject {
		public int amount { get; set; }
		public long expire { get; set; }
	}
}
