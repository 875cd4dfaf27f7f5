/*
 * Fills the tournament header: the division icon, the league name and a trophy widget, then the
 * current phase text and the match-history numbers. Each setter writes straight to its labels. The
 * phase text comes from PvpLeagueProxy.GetPhaseLocalization, and the streak and points go through
 * localization keys.
 */
using UnityEngine;
using Torravan;
using FOX3api;

namespace PvpLeague
{
	public class PvpLeagueTournamentHeader : MonoBehaviour
	{
		[SerializeField]
		[Header("ディビジョン")]
		private UITexture m_DivisionIcon;

		[SerializeField]
		[Header("リーグ名")]
		private UILabel m_LeagueName;

		[Header("トロフィー")]
		[SerializeField]
		private Transform m_TrophyParent;
		
		[SerializeField]
		private GameObject m_TrophyPrefab;

		[Header("今のフェーズ")]
		[SerializeField]
		private UILabel m_TournamentPhase;

		[Header("勝率")]
		[SerializeField]
		private UILabel m_WinRateCount;

		[SerializeField]
		[Header("連勝数")]
		private UILabel m_WinningStreakCount;

		[Header("ポイント")]
		[SerializeField]
		private UILabel m_Points;

		private void Reset()
		{
		}

		/// <summary>
		/// リーグを設定する.
		/// </summary>
		public void SetTournament(int divisionId, string leagueName)
		{
			// 画像.
			m_DivisionIcon.mainTexture = PlayerItemTextureLoader.instance.GetPvpLeagueDivisionIconTexture(divisionId);
			// 名前.
			m_LeagueName.text = leagueName;
			// トロフィー.
			WidgetPvpLeagueTrophy trophy = WidgetPvpLeagueTrophy.Create(m_TrophyParent.gameObject, m_TrophyPrefab);
			trophy.SetImage(1);
			trophy.SetEffectsEnabled(false);
		}
		
		public void SetPhase(TournamentPhase phase)
		{
			m_TournamentPhase.text = PvpLeagueProxy.GetPhaseLocalization(phase);
		}
		
		public void SetEmptyPhase(TournamentPhase phase)
		{
			m_TournamentPhase.text = PvpLeagueProxy.GetPhaseLocalization(phase);
		}
		
		public void SetMatchHistory(int winRate, int winningStreak, int points)
		{
			m_WinRateCount.text = winRate.ToString();
			// The streak line appears only for two or more straight wins. A streak of 0 or 1 hides
			// the label, and this method does not turn it back on later.
			if (1 < winningStreak)
			{
				m_WinningStreakCount.text = LocalizationProxy.instance.GetKey("PvP.WinningStreak", winningStreak.ToString());
			}
			else
			{
				m_WinningStreakCount.gameObject.SetActive(false);
			}
			m_Points.text = LocalizationProxy.instance.GetKey("PvP.Common.Point", points.ToString());
		}
	}
}
