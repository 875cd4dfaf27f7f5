/*
 * Extends EndComMatchOutDto with the events' CountStatus, a field EventCountStatusOutDto also
 * carries.
 */
namespace FOX3api
{
	public class EndSpecialQuestStageOutDto : EndComMatchOutDto
	{
		public CountStatus eventsCountStatus { get; set; }
	}
}
