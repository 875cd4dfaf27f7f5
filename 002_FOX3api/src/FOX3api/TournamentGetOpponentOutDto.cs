/*
 * Holds nextOpponent as TeamData typed by TournamentTeamMetaConfig, on AbstractOutputDto with no
 * FoxUser.
 */
namespace FOX3api
{
	public class TournamentGetOpponentOutDto : AbstractOutputDto
	{
		public TeamData<TournamentTeamMetaConfig> nextOpponent { get; set; }
	}
}
