/*
 * Records one match's vote type and result; TotoEventStatus.votes stores these under an int key.
 */
using FOX3api;

namespace FOX3api
{
	public class TotoEventMatchStatus : AbstractChangeableObject
	{
		public TotoEventMatchStatus()
		{
		}

		public TotoMatchVoteResultType result
		{
			get;
			set;
		}

		public TotoMatchVoteType voteType
		{
			get;
			set;
		}
	}
}
