/*
 * Marker interface with no members for implementers to provide.
 */
namespace FOX3api
{
	public interface IChallengeSpecialBoost
	{
	}
}
