/*
 * Pairs a player's configuration entry with its player object for a match.
 */
using FOX3api;

namespace JuegoMatch
{
	public class MatchPlayerData
	{
		public ConfigPlayer configPlayer;
		public Player player;
	}
}
