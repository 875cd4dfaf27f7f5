/*
 * Pairs a team of caller-chosen type T with its list of ExtendedConfigTeamItemPlayers; T has no
 * constraint.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class TeamData<T>
	{
		public TeamData()
		{
		}

		public List<ExtendedConfigTeamItemPlayers> players
		{
			get;
			set;
		}

		public T team
		{
			get;
			set;
		}
	}
}
