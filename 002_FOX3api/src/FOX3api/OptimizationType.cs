/*
 * No explicit values, so ALL_PARAMS is 0 and Tribe is 6, and reordering renumbers every member.
 */
namespace FOX3api
{
	public enum OptimizationType
	{
		ALL_PARAMS,
		BALANCED,
		Element,
		Kind,
		Manual,
		STANDARD,
		Tribe
	}
}
