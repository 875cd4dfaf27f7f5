/*
 * Builds a scrollable tournament bracket from per-phase matching data and keeps a pager and two
 * flick icons in step with the page being viewed. SetTournament adds one pairs-phase widget for
 * each phase before the final, then a final widget and a champion widget, all under the same grid.
 * Each widget is filled from the dictionary when its phase has data and is left empty otherwise.
 * The grid is then laid out and the view is scrolled to the current phase. SetPager must have run
 * before any centering event, because the onCenter handler uses the pager and icons it stores.
 * TournamentScrollView locks each drag to a single axis.
 */
using System.Collections.Generic;
using FOX3api;
using UnityEngine;

namespace PvpLeague
{
    public class PvpLeagueTournament : MonoBehaviour
    {
        [SerializeField] private UIPanel m_Panel;
        [SerializeField] private UIScrollView m_ScrollView;
        [SerializeField] private UITable m_Table;
        [SerializeField] private UIGrid m_PhasesGrid;
        [SerializeField] private GameObject m_PairsPhasePrefab;
        [SerializeField] private GameObject m_FinalPhasePrefab;
        [SerializeField] private GameObject m_VictoryPrefab;

        private Transform m_FlickIconLeft;
        private Transform m_FlickIconRight;
        private PagerControl m_PagerControl;
        private TournamentPhase m_CurrentPhase;
        private WidgetPvpLeagueTournamentFinalPhase m_FinalPhase;
        private List<WidgetPvpLeagueTournamentPhase> m_Phases = new List<WidgetPvpLeagueTournamentPhase>();

        /// <summary>
        /// True only when every pairs-phase widget and the final widget report loaded; the champion
        /// widget is not checked. Before SetTournament runs, the null final phase makes this false.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                for (var i = 0; i < m_Phases.Count; i++)
                {
                    if (!m_Phases[i].IsLoaded) return false;
                }

                if (m_FinalPhase == null || !m_FinalPhase.IsLoaded) return false;
                return true;
            }
        }

        private void Reset()
        {

        }

        /// <summary>
        /// The pages are the tournamentPhaseCount - 1 pairs phases plus the final and champion
        /// pages, which is why tournamentPhaseCount + 1 is passed to ModifyFlickIcons.
        /// </summary>
        public void SetTournament(int tournamentPhaseCount, TournamentPhase currentPhase,
            Dictionary<TournamentPhase, List<PvpTournamentMatchingData>> tournaments)
        {
            m_CurrentPhase = currentPhase;

            //예선~준결승까지
            for (var i = 0; i < tournamentPhaseCount - 1; i++)
            {
                // The loop index is cast straight to the enum, so the pairs phases are the enum
                // values 0 through tournamentPhaseCount - 2.
                var phase = (TournamentPhase)i;
                var phasePairs = WidgetPvpLeagueTournamentPhase.Create(m_PhasesGrid.gameObject, m_PairsPhasePrefab);

                if (tournaments.ContainsKey(phase))
                {
                    phasePairs.SetMatchPhase(phase, tournaments[phase]);
                }
                else
                {
                    // 데이터가 아직 오지 않은 것이므로 빈 페어 생성
                    var pairsCount = (int)Mathf.Pow(2, tournamentPhaseCount - (int)phase);
                    // Example with tournamentPhaseCount 4: phase 0 gives 2^4 = 16 and 8 matchings,
                    // which SetEmptyPhase halves into 4 pair widgets. Phase 2 gives 4, then 2
                    // matchings and 1 pair widget.
                    var matchingCount = pairsCount / 2;

                    phasePairs.SetEmptyPhase(phase, matchingCount);
                }

                m_Phases.Add(phasePairs);
            }

            // 결승 페이즈 & 챔피언 페이즈
            m_FinalPhase = WidgetPvpLeagueTournamentFinalPhase.Create(m_PhasesGrid.gameObject, m_FinalPhasePrefab);

            if (tournaments.ContainsKey(TournamentPhase.FINAL))
            {
                // Only the first matching in the FINAL list is shown.
                m_FinalPhase.SetMatchPhase(tournaments[TournamentPhase.FINAL][0]);
            }
            else
            {
                m_FinalPhase.SetEmptyPhase();
            }

            var victoryPhase = WidgetPvpLeagueTournamentChampionPhase.Create(m_PhasesGrid.gameObject, m_VictoryPrefab);

            // The champion page is filled only when final data exists and the current phase counts
            // as finished. Otherwise it shows an empty placeholder.
            if (tournaments.ContainsKey(TournamentPhase.FINAL) && PvpLeagueProxy.IsFinishedTournament(m_CurrentPhase))
            {
                victoryPhase.SetMatchPhase(m_CurrentPhase, tournaments[TournamentPhase.FINAL][0]);
            }
            else
            {
                victoryPhase.SetEmptyPhase();
            }

            // Grid, Scroll Panel
            m_Table.Reposition();
            m_PhasesGrid.Reposition();
            var gridPos = m_PhasesGrid.transform.localPosition;
            m_PhasesGrid.transform.localPosition = new Vector3(gridPos.x, 0, gridPos.z);
            m_ScrollView.centerOnChild.onCenter = (go) =>
            {
                // The cast truncates, so a child centered at x 1440 with cellWidth 720 gives page
                // 2. This relies on the grid children being spaced cellWidth apart along x,
                // starting from 0.
                var index = (int)(go.transform.localPosition.x / m_PhasesGrid.cellWidth);
                m_PagerControl.SetPage(index);
                ModifyFlickIcons(tournamentPhaseCount + 1, index);
            };

            // Grid 위치 조정
            var posIndex = 0;

            // A finished tournament opens on the victory tab's index. Otherwise the page is the
            // integer value of the current phase.
            if (PvpLeagueProxy.IsFinishedTournament(m_CurrentPhase))
            {
                posIndex = (int)WidgetPvpLeagueTournamentPanel.TabIndex.VictoryTab;
            }
            else
            {
                posIndex = (int)m_CurrentPhase;
            }

            SetScrollViewPosition(posIndex);
        }

        /// <summary>
        /// ScrollView 포지션 위치 조정
        /// </summary>
        private void SetScrollViewPosition(int index)
        {
            var panelPos = m_Panel.transform.localPosition;
            // Example: with the grid at x 0, cellWidth 720 and index 2, moveX is 1440. The panel
            // moves by -moveX while its clip offset moves by +moveX, so the clip window stays put
            // on screen and shows the content at that page.
            var moveX = m_PhasesGrid.transform.localPosition.x + (m_PhasesGrid.cellWidth * index);

            // position 이동
            m_Panel.transform.localPosition = new Vector3(-moveX, panelPos.y, panelPos.z);

            // clip 아처 이동
            m_Panel.clipOffset = new Vector2(moveX, 0);

            // 해당 위치로 자동 스크롤
            m_ScrollView.centerOnChild.Recenter();
        }

        /// <summary>
        /// 페이저 이동에 따른 좌우 플릭 아이콘 Flick
        /// </summary>
        private void ModifyFlickIcons(int maxCount, int index)
        {
            // Both icons are shown by default. Only the first page hides the left icon and only
            // the last page hides the right one.
            var isShowLeft = true;
            var isShowRight = true;

            // 첫장일 때
            if (index == 0)
            {
                isShowLeft = false;
            }
            else if (index == maxCount - 1)
            {
                isShowRight = false;
            }

            m_FlickIconLeft.gameObject.SetActive(isShowLeft);
            m_FlickIconRight.gameObject.SetActive(isShowRight);
        }

        /// <summary>
        /// Stores the flick icons and creates the pager that the onCenter handler in SetTournament
        /// drives; maxCount and startIndex come from the caller.
        /// </summary>
        public void SetPager(Transform flickIconLeft, Transform flickIconRight, Transform pager, int maxCount, int startIndex)
        {
            m_FlickIconLeft = flickIconLeft;
            m_FlickIconRight = flickIconRight;

            m_PagerControl = PagerControl.Create(
                pager.gameObject,
                new PagerControl.Options()
                {
                    pageNum = maxCount,
                    startPageNo = startIndex,
                });
        }

        /// <summary>
        /// Call after SetTournament, because m_Phases is empty before it. Only the widget whose
        /// phase equals the current phase draws its lines as the win lane.
        /// </summary>
        public void SetLines()
        {
            for (var i = 0; i < m_Phases.Count; i++)
            {
                m_Phases[i].SetLines(m_CurrentPhase);
            }
        }
    }
}

/// <summary>
/// Locks each drag gesture to whichever axis dominates its first nonzero move.
/// </summary>
public class TournamentScrollView : UIScrollView
{
    TournamentScrollView()
	{
		this.onDragStarted = OnDragStartedHandler;
		this.onStoppedMoving = OnStoppedMovingHandler;
	}

	private void OnDragStartedHandler()
	{
		Debug.Log ("OnDragStartedHandler!!!");
	}
	private void OnStoppedMovingHandler()
	{
		Debug.Log ("OnStoppedMovingHandler!!!");
		movement = UIScrollView.Movement.Unrestricted;
	}

	public override void MoveRelative (Vector3 relative)
	{
		Debug.Log ("MoveRelative");

		Vector3 tmpRelative = relative;
		// Once locked, movement stays Vertical or Horizontal until OnStoppedMovingHandler sets it
		// back to Unrestricted, so the axis is chosen once per gesture.
		if (movement == UIScrollView.Movement.Unrestricted)
		{
			// 単発のドラッグでドラッグが開始されるとdistanceが0になるので弾く
			if(relative.x != 0f || relative.y != 0f)
			{
				// Ties go to horizontal; for example, (5, 5) zeroes y and locks Horizontal.
				if (Mathf.Abs (relative.x) < Mathf.Abs (relative.y))
				{
					tmpRelative.x = 0;
					movement = UIScrollView.Movement.Vertical;
				}
				else
				{
					tmpRelative.y = 0;
					movement = UIScrollView.Movement.Horizontal;
				}
			}
		}
		base.MoveRelative (tmpRelative);
	}
}
