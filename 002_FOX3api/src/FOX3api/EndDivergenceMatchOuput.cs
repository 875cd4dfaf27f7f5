/*
 * Divergence match end output adding an event-ended flag, a webview and a cleared type.
 */
namespace FOX3api
{
	public class EndDivergenceMatchOuput : EndComMatchOutDto
	{
		public bool eventEnded { get; set; }
		public string webview { get; set; }
		public ClearedType clearedType { get; set; }
	}
}
