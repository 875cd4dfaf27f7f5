/*
 * Pairs an integer deckId with an OptimizationType value.
 */
namespace FOX3api
{
	public class OptimizeDeckInDto : BaseInputDto
	{
		public int deckId { get; set; }

		public OptimizationType type { get; set; }
	}
}
