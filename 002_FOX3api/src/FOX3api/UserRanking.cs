/*
 * Holds one ranking entry as five int properties (index, rank, rankIndex, score and uid), with no
 * checks between them.
 */
namespace FOX3api
{
	public class UserRanking
	{
		public UserRanking()
		{
		}

		public int index
		{
			get;
			set;
		}

		public int rank
		{
			get;
			set;
		}

		public int rankIndex
		{
			get;
			set;
		}

		public int score
		{
			get;
			set;
		}

		public int uid
		{
			get;
			set;
		}
	}
}
