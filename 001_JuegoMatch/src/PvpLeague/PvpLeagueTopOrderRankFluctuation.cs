/*
 * Shows the players who share the user's division under one of three headings, promotion, stay or
 * demotion, chosen by the season result. SetUsers first hides all three sections, then turns on
 * the matching one and lays out one widget per entry in that section's grid. The created widgets
 * are kept so IsLoaded can report when they have all finished loading. An unmatched result leaves
 * every section hidden and adds no widgets.
 */
using UnityEngine;
using Torravan;
using System.Collections.Generic;
using FOX3api;

namespace PvpLeague
{
	/// <summary>
	/// 昇格・残留・降格の順位上下動向を見せるための処理部分.
	/// </summary>
	public class PvpLeagueTopOrderRankFluctuation : MonoBehaviour
	{
		// 昇格.
		[SerializeField]
		[Header("昇格")]
		private Transform m_Promotion;
		[SerializeField]
		private UIGrid m_PromotionUsers;

		// 残留.
		[SerializeField]
		[Header("残留")]
		private Transform m_Stay;
		[SerializeField]
		private UIGrid m_StayUsers;

		// 降格.
		[SerializeField]
		[Header("降格")]
		private Transform m_Demotion;
		[SerializeField]
		private UIGrid m_DemotionUsers;

		private List<WidgetPvpLeagueTopUser> m_WidgetUsers = new List<WidgetPvpLeagueTopUser>();

		/// <summary>
		/// With no widgets created this is true at once.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				for (int i = 0, count = m_WidgetUsers.Count; i < count; ++i)
				{
					if (!m_WidgetUsers[i].IsLoaded)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Expects a RankFluctuation child holding Promotion, Stay and Demotion, each with a
		/// UsersParent child carrying a UIGrid.
		/// </summary>
		private void Reset()
		{
			Transform parent = this.transform;

			// 順位情報関連.
			Transform fluctuation = parent.FindChild("RankFluctuation");

			// 昇格.
			this.m_Promotion = fluctuation.FindChild("Promotion");
			this.m_PromotionUsers = m_Promotion.FindChild("UsersParent").GetComponent<UIGrid>();
			
			// 残留.
			this.m_Stay = fluctuation.FindChild("Stay");
			this.m_StayUsers = m_Stay.FindChild("UsersParent").GetComponent<UIGrid>();

			// 降格.
			this.m_Demotion = fluctuation.FindChild("Demotion");
			this.m_DemotionUsers = m_Demotion.FindChild("UsersParent").GetComponent<UIGrid>();
		}

		private void Init()
		{
			m_Promotion.gameObject.SetActive(false);
			m_Stay.gameObject.SetActive(false);
			m_Demotion.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// 同位にいるユーザと順位情報を設定します.
		/// </summary>
		public void SetUsers(SeasonResult seasonResult, List<DetailedRankingData> users, GameObject userPrefab, GameObject friendPrefab)
		{
			// Hiding every section first means only the section for the latest result stays
			// visible across repeated calls.
			Init();
			switch (seasonResult)
			{
				case SeasonResult.PROMOTION:
				{
					m_Promotion.gameObject.SetActive(true);
					SetUsers(m_PromotionUsers, users, userPrefab, friendPrefab);
					break;
				}
				case SeasonResult.STAY:
				{
					m_Stay.gameObject.SetActive(true);
					SetUsers(m_StayUsers, users, userPrefab, friendPrefab);
					break;
				}
				case SeasonResult.DEMOTION:
				{
					m_Demotion.gameObject.SetActive(true);
					SetUsers(m_DemotionUsers, users, userPrefab, friendPrefab);
					break;
				}
				default:
				{
					break;
				}
			}
		}

		private void SetUsers(UIGrid grid, List<DetailedRankingData> users, GameObject userPrefab, GameObject friendPrefab)
		{
			// An empty list creates nothing. The prefab and the starting height depend only on
			// whether the first entry is the local user, and that one prefab is used for all
			// entries.
			if (0 < users.Count)
			{
				bool isUser = (GameWork.instance.FoxUser.clientId == users[0].clientId);
				float position = isUser ? 0f : grid.cellHeight;
				GameObject prefab = isUser ? userPrefab : friendPrefab;
				for (int i = 0, count = users.Count; i < count; ++i)
				{
					WidgetPvpLeagueTopUser user = WidgetPvpLeagueTopUser.Create(grid.gameObject, prefab);
					user.SetUser(users[i]);
					// Positions are set by hand, one cellHeight apart. Example: with cellHeight
					// 100 and three friends the rows get y = 100, 0, -100; with the local user
					// first they get y = 0, -100, -200.
					user.transform.localPosition = new Vector3(0f, position, 0f);
					position -= grid.cellHeight;
					m_WidgetUsers.Add(user);
				}
			}
		}
	}
}
