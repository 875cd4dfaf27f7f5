/*
 * Shows one hat-trick player's name and rating in two child labels; the name takes two PlayerProxy
 * lookups, first inventory id to local player, then that player's id to the configured player
 * whose name is shown.
 */
namespace MatchResult.LeagueRankMatch
{
	using Torravan;
	using UnityEngine;

	public class PointDetailHatTrickPlayer : MonoBehaviour
	{
		[SerializeField]
		private UILabel m_PlayerName;

		[SerializeField]
		private UILabel m_PlayerRate;


		void Reset()
		{
			var self = this.transform;

			this.m_PlayerName = self.FindChild( "PlayerName" ).GetComponent<UILabel>();
			this.m_PlayerRate = self.FindChild( "PlayerRate" ).GetComponent<UILabel>();
		}

		public void SetPlayer( int inventoryId, int rate )
		{
			var localPlayer = SingletonMono<PlayerProxy>.instance.GetLocalPlayer( inventoryId );
			var player = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId( localPlayer.id );

			this.m_PlayerName.text = player.name;
			this.m_PlayerRate.text = rate.ToString();
		}
	}
}
