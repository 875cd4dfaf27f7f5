/*
 * Represents one ranked player row: rank, points, captain icon and name, all filled from a
 * DetailedRankingData by SetUser. Create instantiates the prefab under a parent through
 * NGUITools.AddChild and returns its WidgetPvpLeagueTopUser component, so the prefab must carry
 * this component. IsLoaded starts false and is set by the icon's load callback, which the order
 * controller and the fluctuation block poll.
 */
using UnityEngine;
using Torravan;
using FOX3api;

namespace PvpLeague
{
	/// <summary>
	/// 順位情報を見るのに使用するユーザ情報.
	/// </summary>
	public class WidgetPvpLeagueTopUser : MonoBehaviour
	{
		// 順位.
		[SerializeField]
		private UILabel m_Rank;
		
		// 獲得ポイント.
		[SerializeField]
		private UILabel m_Points;
		
		// プレイヤーアイコン.
		[SerializeField]
		private Transform m_PlayerIconParent;
		
		// プレイヤー名.
		[SerializeField]
		private UILabel m_UserName;

		/// <summary>
		/// 生成して初期化.
		/// </summary>
		public static WidgetPvpLeagueTopUser Create(GameObject parent, GameObject prefab)
		{
			GameObject userObject = NGUITools.AddChild(parent, prefab);
			WidgetPvpLeagueTopUser league = userObject.GetComponent<WidgetPvpLeagueTopUser>();
			league.Init();
			return league;
		}
		
		private void Init()
		{
		}

		/// <summary>
		/// Set to true only inside the callback given to PlayerItem.Create in SetPlayerIcon; a row
		/// whose icon never reports back stays unloaded.
		/// </summary>
		public bool IsLoaded
		{
			get;
			private set;
		}

		private void Reset()
		{
			Transform parent = this.transform;
			Transform rank = parent.FindChild("League");
			this.m_Rank = rank.FindChild("Rank").GetComponent<UILabel>();
			Transform points = parent.FindChild("Points");
			this.m_Points = points.FindChild("Count").GetComponent<UILabel>();
			this.m_PlayerIconParent = parent.FindChild("PlayerIcon");
			this.m_UserName = parent.FindChild("UserName").GetComponent<UILabel>();
		}

		/// <summary>
		/// ユーザの情報を設定.
		/// </summary>
		public void SetUser(DetailedRankingData rankingData)
		{
			this.SetRank(rankingData.rank);
			this.SetPoints(rankingData.points);
			// The captain data is converted to a Player so the shared PlayerItem icon can display
			// it.
			Player player = PlayerAPIUtility.ConvertSimplePlayerToPlayer(rankingData.captain);
			this.SetPlayerIcon(player);
			this.SetUserName(rankingData.name);
		}

		/// <summary>
		/// 順位を設定.
		/// </summary>
		private void SetRank(int rank)
		{
			m_Rank.text = PvpLeagueProxy.ToRankingString(rank);
		}
		
		/// <summary>
		/// 獲得ポイントを設定.
		/// </summary>
		private void SetPoints(int points)
		{
			m_Points.text = PvpLeagueProxy.ToPointString(points);
		}
		
		/// <summary>
		/// アイコンを設定.
		/// </summary>
		private void SetPlayerIcon(Player player)
		{
			PlayerItem item = PlayerItem.Create(m_PlayerIconParent.gameObject, player, delegate(int id) { IsLoaded = true; });
			item.SetTapMode(PlayerListWindow.TapMode.NONE);
		}
		
		/// <summary>
		/// プレイヤー名を設定.
		/// </summary>
		private void SetUserName(string name)
		{
			m_UserName.text = name;
		}
	}
}
