/*
 * Tracks totoPoints and a map from int keys to each match's TotoEventMatchStatus.
 */
using FOX3api;
using System.Collections.Generic;

namespace FOX3api
{
	public class TotoEventStatus : AbstractChangeableObject
	{
		public TotoEventStatus()
		{
		}

		public int totoPoints
		{
			get;
			set;
		}

		public Dictionary<int, TotoEventMatchStatus> votes
		{
			get;
			set;
		}
	}
}
