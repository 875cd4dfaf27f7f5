/*
 * Holds primary and sub parameter dictionaries with stored sums; editing a dictionary does not
 * update its sum.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class PlayerStats : AbstractChangeableObject
	{
		public Dictionary<ConfigPlayerPrimaryParameter, int> parameters { get; set; }

		public int paramsSum { get; set; }

		public Dictionary<ConfigPlayerSubParameter, int> subParams { get; set; }

		public int subParamsSum { get; set; }

		public PlayerStats()
		{
		}
	}
}
