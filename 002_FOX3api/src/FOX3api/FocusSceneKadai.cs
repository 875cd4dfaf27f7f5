/*
 * One kadai in a focus scene, with its effect, player position id and goal side.
 */
using ProtoBuf;

namespace FOX3api 
{
	public class FocusSceneKadai 
	{
		public KadaiEffect kadaiEffect { get; set; }
		public int kadaiId { get; set; }
		public int kadaiPlayerPosId { get; set; }
		public GoalSide side { get; set; }
	}
}
