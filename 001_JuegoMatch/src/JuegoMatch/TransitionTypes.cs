/*
 * Two transition kinds: Short, the default zero value, and Middle.
 */
namespace JuegoMatch
{
	public enum TransitionTypes
	{
		Short, 
		Middle
	}
}
