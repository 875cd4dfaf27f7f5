/*
 * Class with no members, so it holds no data of its own.
 */
namespace FOX3api
{
	public class PvpAchievement
	{
	}
}
