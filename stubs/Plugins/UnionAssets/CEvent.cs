// Stand-in for the UnionAssets FLE event library: only the event type that the game's
// DataEventHandlerFunction delegate names; nothing in the game raises or reads one.
namespace UnionAssets.FLE
{
	public class CEvent
	{
	}
}
