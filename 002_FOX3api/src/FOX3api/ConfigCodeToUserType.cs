/*
 * Three code-to-user cardinalities: one-to-one 0, one-to-many 1, many-to-one 2.
 */
namespace FOX3api
{
	public enum ConfigCodeToUserType
	{
		ONE_TO_ONE=0,
		ONE_TO_MANY=1,
		MANY_TO_ONE=2
	}
}
