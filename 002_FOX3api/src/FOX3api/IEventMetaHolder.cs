/*
 * Implementers expose a read-only EventMeta through the eventMeta property.
 */
namespace FOX3api
{
	public interface IEventMetaHolder
	{
		EventMeta eventMeta { get; }
	}
}
