/*
 * Breakdown of earned PvP points: int coefficients and their inputs, result, subtotal and total
 * points, and the season's points before and after.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PvpPointDetails
	{
		public int giantKillingBonus { get; set; }

		public int giantKillingCoeff { get; set; }

		public int hatTrickCoeff { get; set; }

		public List<JsonPair<int, int>> hatTricksPlayerRating { get; set; }

		public int seasonCurrentPoints { get; set; }

		public int seasonPreviousPoints { get; set; }

		public int subTotalEarnedPoints { get; set; }

		public int totalEarnedPoints { get; set; }

		/// <summary>
		/// Unlike the other coefficients, which are int, this one is a float.
		/// </summary>
		public float winStreakCoeff { get; set; }

		public int winStreakCount { get; set; }

		public int abilityCoeff { get; set; }

		public int abilityCount { get; set; }

		public int opponentTeamRating { get; set; }

		public int possessionCoeff { get; set; }

		public int possessionRate { get; set; }

		public int resultPoints { get; set; }

		public int score { get; set; }

		public int scoreCoeff { get; set; }
	}
}
