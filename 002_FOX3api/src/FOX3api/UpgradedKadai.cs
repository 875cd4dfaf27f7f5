/*
 * Extends DroppedKadai with two result flags and three xp values; xp is stored, not computed from
 * the other two.
 */
namespace FOX3api
{
	public class UpgradedKadai : DroppedKadai
	{
		public UpgradedKadai()
		{
		}

		public bool achieved
		{
			get;
			set;
		}

		public bool wonMatchup
		{
			get;
			set;
		}

		public int xp
		{
			get;
			set;
		}

		public int xpFromGameResult
		{
			get;
			set;
		}

		public int xpFromMatchupResult
		{
			get;
			set;
		}
	}
}
