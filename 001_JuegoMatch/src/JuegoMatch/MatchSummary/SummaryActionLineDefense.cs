/*
 * Draws a defense (or marking) action as a straight two-link solid line raised to height 0.2. Its
 * one stretching link spans the whole distance over the whole TotalTime, and a circle mark is
 * placed at the target point. SetDistance sizes the line and starts drawing at once.
 */
using UnityEngine;
using System;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryActionLineDefense : SummaryActionLineBaseSolid
    {
        /// <summary>
        /// Index 0 is fixed; index 1 is the only link that is stretched.
        /// </summary>
        private const int MarksCount = 2;
        private const float PositionY = 0.2f;

        [SerializeField]
        private GameObject m_MarkCirclePrefab;

        public static SummaryActionLineDefense Create(GameObject go, MatchDef.TeamSide side)
        {
            SummaryActionLineDefense defense = go.GetComponent<SummaryActionLineDefense>();
            defense.Init(side, MarksCount);
            return defense;
        }

        protected override void Init(MatchDef.TeamSide side, int marksCount)
        {
            base.Init(side, marksCount);

            var localPosition = transform.localPosition;
            transform.localPosition = new Vector3(localPosition.x, PositionY, localPosition.z);
        }

        public override void SetDistance(Vector3 from, Vector3 to, Action callback)
        {
            base.SetDistance(from, to, callback);

            // 実行線の最終調整
            m_MarksAngle = 0f;
            // Link 1 covers the full distance in a single slot, because m_TimePerMark equals
            // TotalTime.
            m_MarksLength[1] = m_TotalDistance;
            m_TimePerMark = this.TotalTime;
            // Bounds are set by hand to a box along local Z from 0 to the distance. For a distance
            // of 10, the centre Z is 5 and the size Z is 10.
            Bounds bounds = new Bounds();
            bounds.size = new Vector3(PositionY, 0.1f, m_TotalDistance);
            bounds.center = new Vector3(0f, 0f, m_TotalDistance / 2f);
            m_MarkModelRenderer.localBounds = bounds;

            SummaryActionLineMarkCircle markCircle = SummaryActionLineMarkCircle.Create(transform, m_MarkCirclePrefab);
            // The target is this line's world position shifted by to minus from. The circle keeps
            // its own height.
            markCircle.Show(m_Side, transform.position + (to - from));

            // 表示開始
            m_Step = Step.Update;
            this.gameObject.SetActive(true);
        }
    }
} // namespace JuegoMatch.MatchSummary
