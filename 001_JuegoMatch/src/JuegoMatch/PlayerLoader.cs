/*
 * Instantiates the body prefab from the model data, names it "Player " plus the model name, and
 * passes the data and the texture flag to its PlayerCreator.
 */
using UnityEngine;

namespace JuegoMatch
{
	public class PlayerLoader
	{
		public PlayerLoader()
		{
		}

		public static GameObject LoadPlayerData(PlayerProxy.PlayerModelData playerModelData, bool needHighColorTexture = false)
		{
			var player = Torravan.GameObjectHelper.Instantiate<GameObject>(playerModelData.BodyData.Prefab);
			PlayerCreator creator = player.GetComponent<PlayerCreator>();
			player.name = "Player " + playerModelData.Name;
			creator.Init(playerModelData, needHighColorTexture);
			return player;
		}
	}
}
