/*
 * Carries otherUserId on top of the eventsMd5 inherited from BaseInputDto.
 */
namespace FOX3api
{
	public class AcceptUserInviteInDto : BaseInputDto
	{
		public string otherUserId { get; set; }
	}
}
