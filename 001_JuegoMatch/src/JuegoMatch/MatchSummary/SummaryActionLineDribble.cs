/*
 * Draws a dribble action as five parts spaced 0.68 apart in local Z, whatever the distance. All
 * parts are shown at once. The callback fires after TotalTime divided by playback speed through a
 * coroutine, or at once if the object is inactive in the hierarchy. SetDistance here does not set
 * m_Step.
 */
using UnityEngine;
using System;
using System.Collections;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryActionLineDribble : SummaryActionLineBaseBroken
    {
        /// <summary>
        /// The part count is fixed: the parts sit at Z 0, 0.68, 1.36, 2.04 and 2.72.
        /// </summary>
        private const int DribbleObjectCount = 5;
        private const float PartsLength = 0.68f;

        //--------------------------------

        public static SummaryActionLineDribble Create(GameObject go, MatchDef.TeamSide side)
        {
            SummaryActionLineDribble dribble = go.GetComponent<SummaryActionLineDribble>();
            dribble.Init(
                side,
                "Init/MatchBundles/MatchSummary/Prefabs/ActionLines/MatchSummary_LineDribbleParts.prefab",
                PartsLength);
            return dribble;
        }

        public override void SetDistance(Vector3 from, Vector3 to, Action callback)
        {
            base.SetDistance(from, to, callback);

            int count = DribbleObjectCount;
            m_Parts = new Transform[count];

            // Computed per part, although SetDistanceInstance shows every part right away.
            m_TimePerMark = this.TotalTime / count;
            for (int i = 0; i < count; i++)
            {
                m_Parts[i] = InstantiateParts(m_PartsPrefab, m_PartsLength * i);
            }

            SetDistanceInstance();
            // StartCoroutine needs an object active in the hierarchy. Otherwise the callback runs
            // immediately, before the object is activated below.
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(WaitForCallback(this.TotalTime));
            }
            else
            {
                OnFinishedAnimation();
            }
            this.gameObject.SetActive(true);
        }

        private void SetDistanceInstance()
        {
            for (int i = 0, max = m_Parts.Length; i < max; i++)
            {
                m_Parts[i].gameObject.SetActive(true);
            }
        }

        IEnumerator WaitForCallback(float time)
        {
            float playBackSpeed = JuegoSceneManager.instance.speedPlayback;
            // Speed is read once. A TotalTime of 1.0 at speed 2 waits 0.5 s of scaled game time.
            yield return new WaitForSeconds(time / playBackSpeed);
            OnFinishedAnimation();
        }

        private void OnFinishedAnimation()
        {
            if (m_Callback != null)
            {
                m_Callback();
            }
        }
    }
} // namespace JuegoMatch.MatchSummary
