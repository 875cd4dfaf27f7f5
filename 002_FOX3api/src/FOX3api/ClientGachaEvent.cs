namespace FOX3api
{
	/// <summary>
	/// Gacha config with event meta and group id.
	/// </summary>
	public class ClientGachaEvent : GachaConfig, IEventMetaHolder
	{
		public EventMeta eventMeta { get; set; }
		public int groupId { get; set; }
	}
}
