/*
 * Values for a gacha animation: billboard and last ball colors, shiny ball count, player, matched
 * team and a stats boost.
 */
namespace FOX3api
{
	public class GachaAnimationEffect
	{
		public string billboardColor { get; set; }
		public string lastBallColor { get; set; }
		public int matchedTeamId { get; set; }
		public int playerId { get; set; }
		public int shinyBallCount { get; set; }
		public PlayerStats statsBoost { get; set; }
	}
}
