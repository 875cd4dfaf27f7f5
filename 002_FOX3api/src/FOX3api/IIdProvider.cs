/*
 * Marker interface: it declares no members at all.
 */
namespace FOX3api
{
	public interface IIdProvider
	{
	}
}
