/*
 * Builds the league ladder around the player: up to three plates above the player's division, the
 * player's own division, and up to three plates below, each skinned from its Bronze, Silver or
 * Gold group. SetDivisionConfig must be called first, because the other setters read the stored
 * division and min/max bounds. Friend widgets are created only under the plates one division away,
 * and the player's own division is handed to PvpLeagueTopOrderRankFluctuation. IsLoaded then
 * reports readiness once the created widgets and the fluctuation block have all finished loading.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;

namespace PvpLeague
{
	/// <summary>
	/// 大会のリーグ情報全体を制御する.
	/// </summary>
	public class PvpLeagueTopOrderController : MonoBehaviour
	{
		// 大会メダルの色情報.
		[Header("各ディビジョンでの色情報")]
		[SerializeField] private Color m_BronzeColor;
		[SerializeField] private Color m_SilverColor;
		[SerializeField] private Color m_GoldColor;
		// 上. 対象のユーザと同じ順位のユーザ一覧.
		[Header("上位リーグ")]
		[SerializeField] private UISprite m_Upper3Plate;
		[SerializeField] private UISprite m_Upper2Plate;
		[SerializeField] private UISprite m_Upper1Plate;
		[SerializeField] private UISprite m_Upper1Color;
		[SerializeField] private UITexture m_Upper1DivisionIcon;
		[SerializeField] private Transform m_Upper1UserParent;
		// 中. 対象のユーザと同じリーグの順位集計.
		[Header("同位リーグ")]
		[SerializeField] private UISprite m_CurrentPlate;
		[SerializeField] private UITexture m_CurrentDivisionIcon;
		[SerializeField] private PvpLeagueTopOrderRankFluctuation m_RankFluctuation;
		// 下. ユーザの下位リーグ一覧.
		[Header("下位リーグ")]
		[SerializeField] private UISprite m_Lower1Plate;
		[SerializeField] private UISprite m_Lower1Color;
		[SerializeField] private UITexture m_Lower1DivisionIcon;
		[SerializeField] private Transform m_Lower1UserParent;
		[SerializeField] private UISprite m_Lower2Plate;
		[SerializeField] private UISprite m_Lower3Plate;
		// Prefab.
		[Header("プレイヤーのプレハブ")]
		[SerializeField] private GameObject m_WidgetPvpLeagueTopUserPrefab;
		[SerializeField] private GameObject m_WidgetPvpLeagueTopFriendPrefab;

		// 対象のユーザのディビジョン.
		private int m_UserDivisionId;

		/// <summary>
		/// Inclusive bounds of the divisions that exist; a plate whose division falls outside them
		/// is hidden rather than filled.
		/// </summary>
		private int m_MinDivisionId;
		private int m_MaxDivisionId;

		// 上位リーグ・下位リーグのユーザリスト.
		private List<WidgetPvpLeagueTopUser> m_UpperLeagueUsers = new List<WidgetPvpLeagueTopUser>();
		private List<WidgetPvpLeagueTopUser> m_LowerLeagueUsers = new List<WidgetPvpLeagueTopUser>();

		/// <summary>
		/// True only when every upper widget, the rank fluctuation block and every lower widget
		/// have loaded. With no friends both lists are empty and only the fluctuation block
		/// decides, and a missing m_RankFluctuation reference keeps this false.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				for (int i = 0, count = m_UpperLeagueUsers.Count; i < count; ++i)
				{
					if (!m_UpperLeagueUsers[i].IsLoaded)
					{
						return false;
					}
				}
				if (m_RankFluctuation == null || !m_RankFluctuation.IsLoaded)
				{
					return false;
				}
				for (int i = 0, count = m_LowerLeagueUsers.Count; i < count; ++i)
				{
					if (!m_LowerLeagueUsers[i].IsLoaded)
					{
						return false;
					}
				}
				return true;
			}
		}

		private void Reset()
		{
		}

		/// <summary>
		/// リーグ設定を設定します.
		/// </summary>
		public void SetDivisionConfig(int userDivisionId, int min, int max)
		{
			// SetUpperLeague, SetCurrentLeague and SetLowerLeague all compute their divisions from
			// these stored values, so this must run before them.
			m_UserDivisionId = userDivisionId;

			m_MinDivisionId = min;
			m_MaxDivisionId = max;
		}

		/// <summary>
		/// 上位リーグの設定を行います.
		/// </summary>
		public void SetUpperLeague(List<DetailedRankingData> users)
		{
			// Walks from the farthest plate to the nearest. Example: user division 5 with max 6
			// gives 8 and 7, both above max and hidden, then 6, which is shown with friends.
			int divisionId = m_UserDivisionId + 3;
			if (m_MaxDivisionId < divisionId)
			{
				m_Upper3Plate.gameObject.SetActive(false);
			}
			else
			{
				m_Upper3Plate.spriteName = FindDivisionGroupSpriteName(3, divisionId);
			}
			divisionId = m_UserDivisionId + 2;
			if (m_MaxDivisionId < divisionId)
			{
				m_Upper2Plate.gameObject.SetActive(false);
			}
			else
			{
				m_Upper2Plate.spriteName = FindDivisionGroupSpriteName(2, divisionId);
			}
			divisionId = m_UserDivisionId + 1;
			if (m_MaxDivisionId < divisionId)
			{
				m_Upper1Plate.gameObject.SetActive(false);
			}
			else
			{
				// Only the nearest upper plate gets a group colour, a division icon and the friend
				// widgets; users is expected to hold friends in that division.
				m_Upper1Plate.spriteName = FindDivisionGroupSpriteName(1, divisionId);
				m_Upper1Color.color = FindDivisionGroupColor(divisionId);
				m_Upper1DivisionIcon.mainTexture = PlayerItemTextureLoader.instance.GetPvpLeagueDivisionIconTexture(divisionId);
				// ユーザの設定.
				for (int i = 0, count = users.Count; i < count; ++i)
				{
					// Each widget is parented under m_Upper1UserParent and tracked so IsLoaded can
					// wait for its icon.
					WidgetPvpLeagueTopUser user = WidgetPvpLeagueTopUser.Create(m_Upper1UserParent.gameObject, m_WidgetPvpLeagueTopFriendPrefab);
					user.SetUser(users[i]);
					m_UpperLeagueUsers.Add(user);
				}
			}
		}

		/// <summary>
		/// 同位リーグの設定を行います.
		/// </summary>
		public void SetCurrentLeague(SeasonResult seasonResult, List<DetailedRankingData> users)
		{
			// Diff 0 selects the centre frame sprite for the player's own division.
			m_CurrentPlate.spriteName = FindDivisionGroupSpriteName(0, m_UserDivisionId);
			m_CurrentDivisionIcon.mainTexture = PlayerItemTextureLoader.instance.GetPvpLeagueDivisionIconTexture(m_UserDivisionId);
			m_RankFluctuation.SetUsers(seasonResult, users, m_WidgetPvpLeagueTopUserPrefab, m_WidgetPvpLeagueTopFriendPrefab);
		}

		/// <summary>
		/// 下位リーグの設定を行います.
		/// </summary>
		public void SetLowerLeague(List<DetailedRankingData> users)
		{
			// Mirrors SetUpperLeague downward, hiding divisions below m_MinDivisionId. Example:
			// division 2 with min 1 shows division 1 with friends, then hides 0 and -1.
			int divisionId = m_UserDivisionId - 1;
			if (divisionId < m_MinDivisionId)
			{
				m_Lower1Plate.gameObject.SetActive(false);
			}
			else
			{
				m_Lower1Plate.spriteName = FindDivisionGroupSpriteName(1, divisionId);
				m_Lower1Color.color = FindDivisionGroupColor(divisionId);
				m_Lower1DivisionIcon.mainTexture = PlayerItemTextureLoader.instance.GetPvpLeagueDivisionIconTexture(divisionId);
				// ユーザの設定.
				for (int i = 0, count = users.Count; i < count; ++i)
				{
					WidgetPvpLeagueTopUser user = WidgetPvpLeagueTopUser.Create(m_Lower1UserParent.gameObject, m_WidgetPvpLeagueTopFriendPrefab);
					user.SetUser(users[i]);
					m_LowerLeagueUsers.Add(user);
				}
			}
			divisionId = m_UserDivisionId - 2;
			if (divisionId < m_MinDivisionId)
			{
				m_Lower2Plate.gameObject.SetActive(false);
			}
			else
			{
				m_Lower2Plate.spriteName = FindDivisionGroupSpriteName(2, divisionId);
			}
			divisionId = m_UserDivisionId - 3;
			if (divisionId < m_MinDivisionId)
			{
				m_Lower3Plate.gameObject.SetActive(false);
			}
			else
			{
				m_Lower3Plate.spriteName = FindDivisionGroupSpriteName(3, divisionId);
			}
		}

		/// <summary>
		/// Builds the frame sprite name from the distance to the player's division and the
		/// upper-cased group name; diff 2 in the Silver group gives Pvp_MainCenterFrame_2_SILVER.
		/// </summary>
		private string FindDivisionGroupSpriteName(int diff, int divisionId)
		{
			PvpLeagueProxy.DivisionGroup nextGroup = PvpLeagueProxy.instance.FindDivisionGroup(divisionId);
			return "Pvp_MainCenterFrame_" + diff + "_" + nextGroup.ToString().ToUpper();
		}

		/// <summary>
		/// Maps the division's group to its inspector colour; any other group triggers a debug
		/// assertion and falls back to white.
		/// </summary>
		private Color FindDivisionGroupColor(int divisionId)
		{
			PvpLeagueProxy.DivisionGroup nextGroup = PvpLeagueProxy.instance.FindDivisionGroup(divisionId);
			switch (nextGroup)
			{
				case PvpLeagueProxy.DivisionGroup.Bronze:
					return m_BronzeColor;
				case PvpLeagueProxy.DivisionGroup.Silver:
					return m_SilverColor;
				case PvpLeagueProxy.DivisionGroup.Gold:
					return m_GoldColor;
			}
			DebugUtils.Assert(false, "Unknown division id: divisionId=" + divisionId);
			return Color.white;
		}
	}
}
