/*
 * Sets a UISprite to a frame sprite chosen from a league distance and a league type, using the
 * same Pvp_MainCenterFrame naming as the order controller. Reset takes the UISprite on this same
 * object.
 */
using UnityEngine;
using Torravan;

namespace PvpLeague
{
	/// <summary>
	/// ディビジョングループの背景画像表示処理.
	/// </summary>
	public class PvpLeagueTopOrderPlate : MonoBehaviour
	{
		public enum DummyLeagueType
		{
			BRONZE = 1,
			SILVER = 2,
			GOLD = 3,
		}
		
		[SerializeField]
		private UISprite m_Plate;
		
		[SerializeField]
		private int m_LeagueIdDiff;
		
		[SerializeField]
		private DummyLeagueType m_LeagueType;

		private void Reset()
		{
			Transform parent = this.transform;
			this.m_Plate = parent.GetComponent<UISprite>();
		}
		
		/// <summary>
		/// スプライトを設定して、使用状態にします.
		/// </summary>
		public void SetPlate(int leagueIdDiff, DummyLeagueType leagueType)
		{
			string name = GetSpriteName(leagueIdDiff, leagueType);
			SetSprite(name);
		}
		
		private string GetSpriteName(int leagueIdDiff, DummyLeagueType leagueType)
		{
			// The enum names are already upper case, so diff 1 with GOLD yields
			// Pvp_MainCenterFrame_1_GOLD.
			return "Pvp_MainCenterFrame_" + leagueIdDiff + "_" + leagueType.ToString();
		}
		
		private void SetSprite(string spriteName)
		{
			m_Plate.spriteName = spriteName;
		}
	}
}
