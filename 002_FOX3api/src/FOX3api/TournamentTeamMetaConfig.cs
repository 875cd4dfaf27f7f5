/*
 * Extends ConfigTournamentTeamMeta with two float values, defBreakBonus and offBreakBonus.
 */
namespace FOX3api
{
	public class TournamentTeamMetaConfig : ConfigTournamentTeamMeta
	{
		public TournamentTeamMetaConfig()
		{
		}

		public float defBreakBonus
		{
			get;
			set;
		}

		public float offBreakBonus
		{
			get;
			set;
		}
	}
}
