/*
 * Describes one owned player: rarity, level, XP, kadai maps and several PlayerStats layers, where
 * parameters holds boosted totals that GetNonBoostedParameters strips and ClonePlayer copies
 * shallowly.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class Player : AbstractChangeableObject
	{
		public PlayerStats baseParameters { get; set; }

		public PlayerStats boost { get; set; }

		public int experience { get; set; }

		public int id { get; set; }

		public Kadai inTrainingKadai { get; set; }

		public int inventoryId { get; set; }

		public Dictionary<int, Kadai> kadaiSkills { get; set; }

		public Dictionary<int, Kadai> kadais { get; set; }

		public int level { get; set; }

		public PlayerStats limitBreakEffect { get; set; }

		public int limitBreaks { get; set; }

		public PlayerStats parameters { get; set; }

		public int potentialRating { get; set; }

		public int rarity { get; set; }

		public PlayerStats rebirthEffect { get; set; }

		public int rebirths { get; set; }

		public int skillLevel { get; set; }

		public int candyBonusPointLeft { get; set; }

		public int candyRebirths { get; set; }

		public PlayerStats subtotalParameters { get; set; }

		/// <summary>
		/// MemberwiseClone copies fields only, so the clone shares every PlayerStats object and
		/// dictionary with the original.
		/// </summary>
		public Player ClonePlayer()
		{
			return (Player)MemberwiseClone();
		}

		public PlayerStats GetNonBoostedParameters()
		{
			// Without a boost the same parameters instance is returned rather than a copy, so
			// callers must not mutate it.
			if (boost == null || boost.parameters == null)
			{
				return parameters;
			}
			var stats = new PlayerStats { parameters = new Dictionary<ConfigPlayerPrimaryParameter, int>(), subParams = parameters.subParams, subParamsSum = parameters.subParamsSum };
			foreach (var pair in parameters.parameters)
			{
				int boosted;
				// A key missing from the boost leaves boosted at 0; for example parameters {A:80,
				// B:70} with boost {A:5} give {A:75, B:70} and paramsSum 145.
				boost.parameters.TryGetValue(pair.Key, out boosted);
				stats.parameters[pair.Key] = pair.Value - boosted;
				stats.paramsSum += pair.Value - boosted;
			}
			return stats;
		}

		public Player()
		{
		}
	}
}
