/*
 * Base that adds a deckId and a skipMatch flag for the division, exhibition, friendly, mission and
 * quest start inputs.
 */
namespace FOX3api
{
	public class StartMatchInDto : BaseInputDto
	{
		public int deckId { get; set; }

		public bool skipMatch { get; set; }
	}
}
