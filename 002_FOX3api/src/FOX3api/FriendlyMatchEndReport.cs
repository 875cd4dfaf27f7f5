/*
 * Match report with BaseReward rewards and the friend's id.
 */
using ProtoBuf;

namespace FOX3api
{
	public class FriendlyMatchEndReport : AbstractMatchReport<BaseReward> {
		public int friendId { get; set; }
	}
}
