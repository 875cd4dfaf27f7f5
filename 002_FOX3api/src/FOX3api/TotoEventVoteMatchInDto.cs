/*
 * Holds an eventId, a matchId and a TotoMatchVoteType value on top of BaseInputDto.
 */
namespace FOX3api
{
	public class TotoEventVoteMatchInDto : BaseInputDto
	{
		public int eventId { get; set; }
		public int matchId { get; set; }
		// Voting team
		public TotoMatchVoteType voteType { get; set; }
	}
}
