/*
 * Declares no members; any class may implement it freely.
 */
namespace FOX3api
{
	public interface IChallengeStatusReport
	{
	}
}
