/*
 * List of focus scenes for one goal side, plus firstKadaiScene as an int.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api 
{
	public class FocusSequence 
	{
		public List<FocusScene> focusScenes { get; set; }
		public GoalSide side { get; set; }
		public int firstKadaiScene { get; set; }
	}
}
