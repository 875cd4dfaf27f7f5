/*
 * Draws a support (move) action as a row of parts 0.24 apart along local Z, raised to height 0.2.
 * The part count comes from the distance, and the last part uses a separate top prefab. Parts are
 * revealed one after another by the base step machine.
 */
using UnityEngine;
using System;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryActionLineSupport : SummaryActionLineBaseBroken
    {
        private const float PartsLength = 0.24f;

        private GameObject m_TopPartsPrefab;

        private const float PositionY = 0.2f;

        public static SummaryActionLineSupport Create(GameObject go, MatchDef.TeamSide side)
        {
            SummaryActionLineSupport support = go.GetComponent<SummaryActionLineSupport>();
            support.Init(
                side,
                "Init/MatchBundles/MatchSummary/Prefabs/ActionLines/MatchSummary_LineSupportParts.prefab",
                PartsLength);
            return support;
        }

        protected override void Init(MatchDef.TeamSide side, string prefabPath, float partsLength)
        {
            base.Init(side, prefabPath, partsLength);

            var localPosition = transform.localPosition;
            transform.localPosition = new Vector3(localPosition.x, PositionY, localPosition.z);

            m_TopPartsPrefab = BundleResource.Load<GameObject>(
                "Init/MatchBundles/MatchSummary/Prefabs/ActionLines/MatchSummary_LineSupportPartsTop.prefab");
        }

        public override void SetDistance(Vector3 from, Vector3 to, Action callback)
        {
            base.SetDistance(from, to, callback);

            // A distance of 1.0 gives (0.9 / 0.24) = 3.75, cut to 3, plus 1 = 4 parts, at Z 0,
            // 0.24, 0.48 and 0.72. Any distance from 0 to 0.34 gives one part.
            int count = (int)((m_TotalDistance - 0.1f) / m_PartsLength) + 1;
            m_Parts = new Transform[count];

            // Each part gets an equal share of the drawing time.
            m_TimePerMark = this.TotalTime / count;
            for (int i = 0, max = count - 1; i < max; i++)
            {
                m_Parts[i] = InstantiateParts(m_PartsPrefab, m_PartsLength * i);
            }
            // The last slot always uses the top prefab. With a count of 1, only the top part is
            // created.
            m_Parts[count - 1] = InstantiateParts(m_TopPartsPrefab, m_PartsLength * (count - 1));

            m_Step = Step.Update;
            this.gameObject.SetActive(true);
        }
    }
} // namespace JuegoMatch.MatchSummary
