/*
 * Renders one bracket phase as a grid of pair widgets. The public setters pass SetPhase a callback
 * that fills each pair, either from real matchings or as an empty placeholder. SetPhase also sets
 * a cell height that doubles with each later phase. Every call appends new pair widgets to the
 * list.
 */
using System.Collections.Generic;
using FOX3api;
using UnityEngine;

namespace PvpLeague
{
	public class WidgetPvpLeagueTournamentPhase : MonoBehaviour
	{
		[SerializeField] private UIGrid m_PairsGrid;
		[SerializeField] private GameObject m_PairsPrefab;
		private TournamentPhase m_ThisPhase;
		private List<WidgetPvpLeagueTournamentPairs> m_PiarsList = new List<WidgetPvpLeagueTournamentPairs>();

		public bool IsLoaded
		{
			get
			{
				for (var i = 0; i < m_PiarsList.Count; i++)
				{
					if (!m_PiarsList[i].IsLoaded) return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Instantiates the prefab as a child of parent and returns its component, so the prefab
		/// must carry this script.
		/// </summary>
		public static WidgetPvpLeagueTournamentPhase Create(GameObject parent, GameObject prefab)
		{
			var obj = NGUITools.AddChild(parent, prefab);
			var script = obj.GetComponent<WidgetPvpLeagueTournamentPhase>();
			script.Init();
			return script;
		}

		private void Init()
		{

		}

		private void Reset()
		{

		}

		private void SetPhase(TournamentPhase phase, int pairsCount,
			System.Action<int, WidgetPvpLeagueTournamentPairs, int> handler)
		{
			m_ThisPhase = phase;
			var phaseNum = (int)phase;
			// Phase 0 gives 360, phase 1 gives 720 and phase 2 gives 1440. Each pair widget
			// receives half of that value.
			var pairsCellHeight = (int)Mathf.Pow(2, phaseNum + 1) * 180;

			for (var i = 0; i < pairsCount; i++)
			{
				var iPhasePairs = WidgetPvpLeagueTournamentPairs.Create(m_PairsGrid.gameObject, m_PairsPrefab);
				handler(i, iPhasePairs, pairsCellHeight / 2);
				m_PiarsList.Add(iPhasePairs);
			}

			m_PairsGrid.cellHeight = pairsCellHeight;
			m_PairsGrid.Reposition();
		}

		public void SetMatchPhase(TournamentPhase phase, List<PvpTournamentMatchingData> matchings)
		{
			// Integer division: pair i takes matchings 2i and 2i+1, so with an odd count the last
			// matching is not shown.
			var pairsCount = matchings.Count / 2;

			SetPhase(phase, pairsCount, (index, tournamentPairs, pairsCellHeight) =>
			{
				var baseIndex = index * 2;
				var pairList = matchings.GetRange(baseIndex, 2);
				tournamentPairs.SetMatchPairs(phase, pairList, pairsCellHeight);
			});
		}

		public void SetEmptyPhase(TournamentPhase phase, int matchingsCount)
		{
			var pairsCount = matchingsCount / 2;

			SetPhase(phase, pairsCount, (index, tournamentPairs, pairsCellHeight) =>
			{
				tournamentPairs.SetEmptyPairs(phase, pairsCellHeight);
			});
		}

		public void SetLines(TournamentPhase phase)
		{
			for (var i = 0; i < m_PiarsList.Count; i++)
			{
				// The same value is applied to every pair, true only when this widget's phase is
				// the given phase.
				var isWinLane = (m_ThisPhase == phase);
				m_PiarsList[i].SetLines(isWinLane);
			}
		}
	}
}
