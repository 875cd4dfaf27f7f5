/*
 * Shows the player's global rank beside the total number of ranked users. Both numbers are
 * formatted by PvpLeagueProxy.ToRankingString and written into two NGUI labels, which Reset finds
 * as the CurrentRank and AllRank children.
 */
using UnityEngine;
using Torravan;

namespace PvpLeague
{
	/// <summary>
	/// ランキングを表示する.
	/// 全体のランキング表示.
	/// </summary>
	public class PvpLeagueTopGlobalRanking : MonoBehaviour
	{
		// 現在の順位.
		[SerializeField]
		private UILabel m_CurrentRank;
		
		// 総合順位.
		[SerializeField]
		private UILabel m_AllRank;
		
		private void Reset()
		{
			Transform parent = this.transform;
			this.m_CurrentRank = parent.FindChild("CurrentRank").GetComponent<UILabel>();
			this.m_AllRank = parent.FindChild("AllRank").GetComponent<UILabel>();
		}
		
		/// <summary>
		/// ランキングの設定.
		/// </summary>
		public void SetRank(int current, int allUsersCount)
		{
			m_CurrentRank.text = PvpLeagueProxy.ToRankingString(current);
			m_AllRank.text = PvpLeagueProxy.ToRankingString(allUsersCount);
		}
	}
}
