/*
 * Four progress states, numbered zero to three in declared order.
 */
namespace JuegoMatch
{
	public enum MatchKadaiProgressTypes
	{
		Drop,
		Learning,
		Complete,
		Invoke
	}
}
