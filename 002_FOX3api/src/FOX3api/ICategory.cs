/*
 * Declares no members, so implementing it adds no obligations.
 */
namespace FOX3api
{
	public interface ICategory
	{
	}
}
