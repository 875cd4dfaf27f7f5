/*
 * Extends EndComMatchOutDto with PvpPointDetails, achievement rewards, the PvpSeason and the
 * user's PvpSeasonData.
 */
namespace FOX3api
{
	public class PvpEndMatchOutDto : EndComMatchOutDto
	{
		public PvpPointDetails earnedPointDetails { get; set; }

		public PlayersAndItemsReward pvpAchievementRewards { get; set; }

		public PvpSeason season { get; set; }

		public PvpSeasonData userData { get; set; }
	}
}
