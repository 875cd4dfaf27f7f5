/*
 * Adds an eventMeta property to ConfigDivergenceMatch and declares IEventMetaHolder.
 */
namespace FOX3api
{
	public class ClientDivergentMatchEvent : ConfigDivergenceMatch, IEventMetaHolder
	{
		public EventMeta eventMeta { get; set; }
	}
}
