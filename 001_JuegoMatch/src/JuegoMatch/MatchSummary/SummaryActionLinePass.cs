using UnityEngine;
using System;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    /// <summary>
    /// Draws a pass as a 21-link solid line whose drawing time is split over 20 animated links. A
    /// grounder pass, decided by TurnSummary from the distance, gets a flat line of equal links.
    /// Otherwise the line is an arc. The first link is tilted up toward the peak, and each later
    /// link bends down by m_MarksAngle from its parent. Each link length is divided by the cosine
    /// of its tilt, so every link covers the same forward distance. The last sized link is
    /// shortened by ArrowLength to leave room for the arrow head.
    /// </summary>
    public class SummaryActionLinePass : SummaryActionLineBaseSolid
    {
        private const int MarksCount = 21;
        private const int MaxHeight = 10;
        private const int VariableMarksFirstHalfCount = 9;
        private const int VariableMarksSecondHalfCount = 10;
        private const int VariableMarksTotalCount = VariableMarksFirstHalfCount + VariableMarksSecondHalfCount;
        private const float ArrowLength = 0.4f;

        public static SummaryActionLinePass Create(GameObject go, MatchDef.TeamSide side)
        {
            SummaryActionLinePass pass = go.GetComponent<SummaryActionLinePass>();
            pass.Init(side, MarksCount);

            return pass;
        }

        public override void SetDistance(Vector3 from, Vector3 to, Action callback)
        {
            base.SetDistance(from, to, callback);

            // Twenty links (indices 20 down to 1) are animated. A TotalTime of 2 gives 0.1 per
            // link.
            m_TimePerMark = this.TotalTime / (MarksCount - 1);

            if (TurnSummary.instance.IsGrounderPass(m_TotalDistance))
            {
                SetDistanceForShortPass();
            }
            else
            {
                SetDistanceForLongPass(from, to);
            }

            // 表示開始
            m_Step = Step.Update;
            this.gameObject.SetActive(true);
        }

        private void SetDistanceForShortPass()
        {
            m_MarksAngle = 0f;

            // Indices 1–19 share the distance; index 20 keeps the model's length. A distance of 19
            // gives links of 1, and link 19 gets 0.6.
            float markLength = m_TotalDistance / (MarksCount - 1 - 1);
            for (int i = 1, max = MarksCount - 1 - 1; i < max; i++)
            {
                m_MarksLength[i] = markLength;
            }
            m_MarksLength[MarksCount - 1 - 1] = markLength - ArrowLength;

            Bounds bounds = new Bounds();
            bounds.size = new Vector3(1f, 0.2f, m_TotalDistance);
            bounds.center = new Vector3(0f, 0f, m_TotalDistance / 2f);
            m_MarkModelRenderer.localBounds = bounds;
        }

        private void SetDistanceForLongPass(Vector3 from, Vector3 to)
        {
            // 頂点の高さ
            float targetDistance = (to - from).magnitude;
            // Elevation whose tangent is MaxHeight over the distance. A distance of 10 gives 45°.
            float angleZ = Mathf.Atan2(MaxHeight, targetDistance) * Mathf.Rad2Deg;

            // 線が分かれる角度
            m_MarksAngle = angleZ / VariableMarksFirstHalfCount;

            // 線の描画角度
            m_Marks[0].transform.localEulerAngles = new Vector3(-angleZ, 0f, 0f);

            // Z方向に合う距離を計算
            float markLength = m_TotalDistance / (MarksCount - 1 - 1);

            // 前半
            for (int i = 1; i <= VariableMarksFirstHalfCount; i++)
            {
                // 距離を平面ベクトルの目標の長さに変換
                float angleRadZ = angleZ * Mathf.Deg2Rad;
                // A link tilted 45° needs about 1.414 × markLength to cover markLength forward.
                m_MarksLength[i] = markLength / Mathf.Cos(angleRadZ);

                angleZ -= m_MarksAngle;
            }

            // 後半
            angleZ = m_MarksAngle;
            // The first half uses angles 45, 40 … 5 for links 1–9. This half restarts at 5 and
            // uses 5, 10 … 50 for links 10–19.
            for (int i = 1 + VariableMarksFirstHalfCount; i <= MarksCount - 1 - 1; i++)
            {
                // 距離を平面ベクトルの目標の長さに変換
                float angleRadZ = angleZ * Mathf.Deg2Rad;
                m_MarksLength[i] = markLength / Mathf.Cos(angleRadZ);

                angleZ += m_MarksAngle;

                // 矢印分のズレを調整
                if (i == MarksCount - 1 - 1)
                {
                    // Applied after the cosine stretch, so the arrow gap is not scaled.
                    m_MarksLength[i] -= ArrowLength;
                }
            }

            Bounds bounds = new Bounds();
            // Taller bounds raised by 1.5 keep the arched line inside the box used for culling.
            bounds.size = new Vector3(1f, 3f, m_TotalDistance);
            bounds.center = new Vector3(0f, 1.5f, m_TotalDistance / 2f);
            m_MarkModelRenderer.localBounds = bounds;
        }
    }
} // namespace JuegoMatch.MatchSummary
