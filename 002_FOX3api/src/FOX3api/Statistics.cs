/*
 * Holds a set of counters: goals scored and lost, match wins, draws and loses, pkWins, pkLoses and
 * successiveWins. Nothing here updates or checks them.
 */
using FOX3api;

namespace FOX3api
{
	public class Statistics : AbstractChangeableObject
	{
		public Statistics()
		{
		}

		public int goalsLost
		{
			get;
			set;
		}

		public int goalsScored
		{
			get;
			set;
		}

		public int matchDraws
		{
			get;
			set;
		}

		public int matchLoses
		{
			get;
			set;
		}

		public int matchWins
		{
			get;
			set;
		}

		public int pkLoses
		{
			get;
			set;
		}

		public int pkWins
		{
			get;
			set;
		}

		public int successiveWins
		{
			get;
			set;
		}
	}
}
