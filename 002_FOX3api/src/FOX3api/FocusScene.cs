/*
 * One focus scene with its kadais and match-up, plus maps from player FS ids to position ids for
 * the user and for the opponent.
 */
using System.Collections.Generic;

namespace FOX3api 
{
	public class FocusScene 
	{
		public List<FocusSceneKadai> focusSceneKadais { get; set; }
		public int id { get; set; }
		public MatchUp matchUp { get; set; }
		public Dictionary<int, int> opponentPlayerFSIdToPosId { get; set; }
		public Dictionary<int, int> userPlayerFSIdToPosId { get; set; }
	}
}
