/*
 * Plain config for a count-limited special match event. It names the opponent team, stamina cost,
 * group and join condition, and keeps texts for after the match, event end and over-limit cases.
 */
namespace FOX3api
{
 	public class ConfigSpecialMatch : ConfigCountLimitedEvent
	{
		public string afterMatchDescription { get; set; }
		public int drawRewardItemTableId { get; set; }
		public int drawsRewardPlayerTableId { get; set; }
		public string eventFinishedMessage { get; set; }
		/// <summary>
		/// Each outcome (first play, first win, win, draw, lose) has its own item table id and
		/// player table id, so item rewards and player rewards come from separate tables.
		/// </summary>
		public int firstPlayRewardItemTableId { get; set; }
		public int firstPlayRewardPlayerTableId { get; set; }
		public int firstWinRewardItemTableId { get; set; }
		public int firstWinRewardPlayerTableId { get; set; }
		public int groupId { get; set; }
		public int joinConditionId { get; set; }
		public int loseRewardItemTableId { get; set; }
		public int loseRewardPlayerTableId { get; set; }
		public string opponentDescription { get; set; }
		public int opponentTeamId { get; set; }
		public string overlimitMessage { get; set; }
		public int requiredStaminaPoints { get; set; }
		public int winRewardItemTableId { get; set; }
		public int winRewardPlayerTableId { get; set; }
	}
}
