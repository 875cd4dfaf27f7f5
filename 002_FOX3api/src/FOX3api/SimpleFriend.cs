/*
 * A SimpleUser extended with friend status, a disabled flag, a change flag and two long time
 * values.
 */
namespace FOX3api
{
	public class SimpleFriend : SimpleUser
	{
		public bool disabled { get; set; }

		public long friendlyMatchReset { get; set; }

		public bool hasChanged { get; set; }

		public FriendStatus status { get; set; }

		public long ts { get; set; }

		public SimpleFriend()
		{
		}
	}
}
