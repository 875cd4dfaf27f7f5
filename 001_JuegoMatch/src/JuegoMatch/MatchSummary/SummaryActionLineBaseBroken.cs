/*
 * Base for action lines built from separate part objects laid out along the line's local Z axis. A
 * subclass loads a part prefab in Init. In SetDistance it fills m_Parts with hidden parts through
 * InstantiateParts and sets m_TimePerMark. Update then runs the step machine. In Update it reveals
 * one part per m_TimePerMark of speed-scaled time, shows all parts when drawing ends, and moves to
 * Wait. Wait lasts until the base UpdateWaiting reports inactive, then the callback fires once and
 * the step becomes Finish.
 */
using UnityEngine;
using System;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryActionLineBaseBroken : SummaryActionLineBase
    {
        protected GameObject m_PartsPrefab;
        protected float m_PartsLength;
        protected Transform[] m_Parts;
        /// <summary>
        /// Index of the next part to reveal. SetDistance resets it to 0 for each new line.
        /// </summary>
        protected int m_PartsIndex = 0;

        protected virtual void Init(MatchDef.TeamSide side, string prefabPath, float partsLength)
        {
            base.Init(side);

            m_PartsPrefab = BundleResource.Load<GameObject>(prefabPath);
            m_PartsLength = partsLength;
        }

        public override void SetDistance(Vector3 from, Vector3 to, Action callback)
        {
            base.SetDistance(from, to, callback);

            m_PartsIndex = 0;
        }

        protected Transform InstantiateParts(GameObject prefab, float positionZ)
        {
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            // Parts are children of the line, so they move, turn and scale with it.
            go.transform.SetParent(this.transform);
            go.transform.localPosition = new Vector3(0f, 0f, positionZ);
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;

            // The part prefab must have a child named FBX with a MeshRenderer. The team colour
            // goes on its shared material rather than a per-part copy.
            MeshRenderer renderer = go.transform.FindChild("FBX").GetComponent<MeshRenderer>();
            renderer.sharedMaterial = SingletonMono<MatchSummaryPlayerMaterial>.instance.GetTeamActionLineColorMaterial(m_Side);

            // Parts start hidden until UpdateMark reveals them in order.
            go.SetActive(false);

            return go.transform;
        }

        void Update()
        {
            switch (m_Step)
            {
                case Step.Init:
                    break;

                case Step.Update:
                    bool result = this.UpdateMark();
                    if (!result)
                    {
                        UpdateMarkFinish();
                        m_Step = Step.Wait;
                    }
                    break;

                case Step.Wait:
                    bool isActive = this.UpdateWaiting();
                    if (!isActive)
                    {
                        if (m_Callback != null)
                        {
                            m_Callback();
                        }

                        m_Step = Step.Finish;
                    }
                    break;

                case Step.Finish:
                    break;
            }
        }

        protected override bool UpdateMark()
        {
            float playBackSpeed = JuegoSceneManager.instance.speedPlayback;

            // 全体の表示時間経過を計測
            float time = Time.deltaTime * playBackSpeed;
            m_TotalTimer += time;
            // Once TotalTime of scaled time has passed, drawing stops even if some parts are still
            // hidden. UpdateMarkFinish then shows the rest.
            if (this.TotalTime <= m_TotalTimer)
            {
                return false;
            }

            // 線の描画進捗を更新
            m_MarkTimer += time;
            // A while loop lets one long frame reveal several parts. With m_TimePerMark 0.2 and a
            // timer of 0.45, two parts appear and 0.05 carries over.
            while (m_TimePerMark <= m_MarkTimer)
            {
                m_MarkTimer -= m_TimePerMark;
                m_Parts[m_PartsIndex].gameObject.SetActive(true);
                m_PartsIndex++;
                // Stops right after the last part, so the index never reads past the array.
                if (m_Parts.Length <= m_PartsIndex)
                {
                    return false;
                }
            }

            return true;
        }

        protected override void UpdateMarkFinish()
        {
            // Shows every part, covering the case where TotalTime ran out before all parts were
            // revealed.
            for (int i = 0, max = m_Parts.Length; i < max; i++)
            {
                m_Parts[i].gameObject.SetActive(true);
            }
        }
    }
} // namespace JuegoMatch.MatchSummary
