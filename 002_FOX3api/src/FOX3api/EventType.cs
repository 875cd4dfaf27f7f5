/*
 * Event categories TECH, ACTION_LOG, ANALYTIC as 0 to 2, plus ALL = 3.
 */
namespace FOX3api
{
	public enum EventType
	{
		TECH = 0,
		ACTION_LOG = 1,
		ANALYTIC = 2,
		ALL = 3
	}
}
