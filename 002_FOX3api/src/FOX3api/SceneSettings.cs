/*
 * Settings for one scene: two int-to-int maps from juego ids to user and opponent player inventory
 * ids, a juego player id, a kadai id and an effect type.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class SceneSettings
	{
		public Dictionary<int, int> juegoIdToOpponentPlayerInvId { get; set; }

		public Dictionary<int, int> juegoIdToUserPlayerInvId { get; set; }

		public int juegoPlayerId { get; set; }

		public int kadaiId { get; set; }

		public PlayerEffectType playerEffectType { get; set; }

		public SceneSettings()
		{
		}
	}
}
