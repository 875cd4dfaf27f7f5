/*
 * Shows two captain widgets for a tournament match. The pair starts hidden after Create, becomes
 * visible once either captain is set, and SetWinner marks the other side as loser.
 */
using UnityEngine;
using FOX3api;

namespace PvpLeague
{
	public class WidgetPvpLeagueTournamentCaptains : MonoBehaviour
	{
		#region Fields

		[SerializeField]
		WidgetPvpLeagueTournamentCaptain m_User1;
		[SerializeField]
		WidgetPvpLeagueTournamentCaptain m_User2;

		#endregion

		#region Unity Methods

		public bool IsLoaded
		{
			get
			{
				// IsLoaded stays false while either child reference is unassigned, so polling it
				// before wiring never dereferences null.
				if (m_User1 == null || m_User2 == null)
				{
					return false;
				}

				return m_User1.IsLoaded && m_User2.IsLoaded;
			}
		}

		public static WidgetPvpLeagueTournamentCaptains Create(GameObject go)
		{
			var com = go.GetComponent<WidgetPvpLeagueTournamentCaptains>();
			com.Init();
			return com;
		}

		void Init()
		{
			// Kept hidden until a captain is assigned through SetCaptain.
			gameObject.SetActive(false);
		}

		void Reset()
		{
			var prefabTrans = transform;
			// Reset fills both fields from children named "User1" and "User2".
			m_User1 = prefabTrans.FindChild("User1").GetComponent<WidgetPvpLeagueTournamentCaptain>();
			m_User2 = prefabTrans.FindChild("User2").GetComponent<WidgetPvpLeagueTournamentCaptain>();
		}
		#endregion

		public void SetUser1(PvpLeagueUserTypes type, SimplePlayer player)
		{
			SetCaptain(m_User1, type, player);
		}

		public void SetUser2(PvpLeagueUserTypes type, SimplePlayer player)
		{
			SetCaptain(m_User2, type, player);
		}

		void SetCaptain(WidgetPvpLeagueTournamentCaptain user, PvpLeagueUserTypes type, SimplePlayer player)
		{
			// Setting either captain activates the whole pair.
			gameObject.SetActive(true);

			user.Init();
			user.SetType(type);
			user.SetPlayer(player);
		}

		public void SetWinner(bool isUser1Win)
		{
			// Example: SetWinner(true) clears the loser state on User1 and sets it on User2, so
			// exactly one side is marked loser.
			m_User1.SetLoser(!isUser1Win);
			m_User2.SetLoser(isUser1Win);
		}

		public void SetEmpty()
		{
			m_User1.SetEmpty();
			m_User2.SetEmpty();
		}
	}
}
