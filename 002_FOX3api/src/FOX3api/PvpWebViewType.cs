/*
 * Enumerates the kinds of PvP web view pages, numbered from zero.
 */
namespace FOX3api
{
	public enum PvpWebViewType {
		PVP_RULE = 0,
		LAST_PVP_RULE = 1,
		PVP_REWARD = 2,
		LAST_PVP_REWARD = 3,
		/// <summary>
		/// Unnumbered members continue from 4 upward, so tournament equals 8.
		/// </summary>
		Explain,
		PVP_RANKING,
		PVP_RANKING_PREVIOUS,
		Reward,
		tournament
	}
}
