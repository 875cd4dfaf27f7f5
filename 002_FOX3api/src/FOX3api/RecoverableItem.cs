/*
 * A value with a maximum and a long last-restore time; nothing here caps currentValue at maxValue.
 */
namespace FOX3api
{
	public class RecoverableItem : AbstractChangeableObject
	{
		public int currentValue { get; set; }

		public long lastRestoreTime { get; set; }

		public int maxValue { get; set; }

		public RecoverableItem()
		{
		}
	}
}
