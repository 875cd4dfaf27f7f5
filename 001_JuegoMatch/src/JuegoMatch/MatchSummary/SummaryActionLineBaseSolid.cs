/*
 * Base for action lines drawn as one skinned mesh whose bone chain (mark_01, mark_02, … each
 * nested in the one before) is stretched link by link. Init walks that chain, puts every link at
 * zero, keeps only the last link's authored Z length, tints the mesh and hides the object. After
 * SetDistance, drawing starts at the last index. UpdateMark then grows one link's Z offset, and
 * tilt when m_MarksAngle is set, from zero to full over m_TimePerMark. It moves down an index and
 * stops on reaching index 1. Subclasses must fill the other entries of m_MarksLength, set
 * m_TimePerMark and start the Update step.
 */
using UnityEngine;
using System;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryActionLineBaseSolid : SummaryActionLineBase
    {
        /// <summary>
        /// Per-link X rotation reached when a link is fully drawn. Zero means the line stays flat.
        /// </summary>
        protected float m_MarksAngle;
        protected Transform[] m_Marks;
        protected float[] m_MarksLength;
        protected int m_MarksIndex = 0;
        protected SkinnedMeshRenderer m_MarkModelRenderer;

        protected virtual void Init(MatchDef.TeamSide side, int marksCount)
        {
            base.Init(side);

            m_Marks = new Transform[marksCount];
            m_MarksLength = new float[marksCount];

            int i;

            Transform fbx = transform.FindChild("FBX");
            Transform mark = fbx.FindChild("mark_01");
            m_Marks[0] = mark;

            // Each link is found under the previous one by a two-digit name; for i = 2 the name is
            // "mark_03". With marksCount 2 this loop does not run.
            for (i = 1; i < marksCount - 1; i++)
            {
                m_Marks[i] = mark.FindChild("mark_" + (i + 1).ToString("D2"));
                m_Marks[i].localPosition = Vector3.zero;
                m_Marks[i].localRotation = Quaternion.identity;
                m_Marks[i].localScale = Vector3.one;
                mark = m_Marks[i];
                m_Marks[i].localPosition = Vector3.zero;
            }

            m_Marks[marksCount - 1] = mark.FindChild("mark_" + marksCount.ToString("D2"));
            // Only the last link keeps its length from the model. The other entries stay zero
            // until a subclass sets them.
            m_MarksLength[marksCount - 1] = m_Marks[marksCount - 1].localPosition.z;
            m_Marks[marksCount - 1].localPosition = Vector3.zero;

            m_MarkModelRenderer = fbx.FindChild("mark_model").GetComponent<SkinnedMeshRenderer>();
            // Assigning material gives this renderer its own copy of the team material.
            m_MarkModelRenderer.material = SingletonMono<MatchSummaryPlayerMaterial>.instance.GetTeamActionLineColorMaterial(side);

            // Hidden until a subclass's SetDistance has sized the line and switches it on.
            this.gameObject.SetActive(false);
        }

        public override void SetDistance(Vector3 from, Vector3 to, Action callback)
        {
            base.SetDistance(from, to, callback);

            // Drawing walks the links from the last index downward.
            m_MarksIndex = m_Marks.Length - 1;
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
            if (this.TotalTime <= m_TotalTimer)
            {
                return false;
            }

            // 線の描画進捗を更新
            m_MarkTimer += time;
            // The link's Z grows with the elapsed fraction of its slot. With a length of 2, timer
            // 0.05 and m_TimePerMark 0.1, Z is 1.
            float posZ = m_MarksLength[m_MarksIndex] * (m_MarkTimer / m_TimePerMark);
            m_Marks[m_MarksIndex].localPosition = new Vector3(0f, 0f, posZ);
            if (m_MarksAngle != 0f)
            {
                float angleX = m_MarksAngle * (m_MarkTimer / m_TimePerMark);
                m_Marks[m_MarksIndex].localEulerAngles = new Vector3(angleX, 0f, 0f);
            }
            // A finished link is snapped to its exact length and angle, and any leftover time
            // carries to the next link. The loop handles frames longer than one slot.
            while (m_TimePerMark <= m_MarkTimer)
            {
                // 次の線の描画
                m_MarkTimer -= m_TimePerMark;
                m_Marks[m_MarksIndex].localPosition = new Vector3(0f, 0f, m_MarksLength[m_MarksIndex]);
                if (m_MarksAngle != 0f)
                {
                    m_Marks[m_MarksIndex].localEulerAngles = new Vector3(m_MarksAngle, 0f, 0f);
                }

                m_MarksIndex--;
                // Index 0 is never stretched. With 21 links, indices 20 down to 1 are drawn, 20
                // links in all.
                if (m_MarksIndex <= 0)
                {
                    return false;
                }
            }

            return true;
        }

        protected override void UpdateMarkFinish()
        {
            // Starts at 1, to match the animation. It also writes the angle when m_MarksAngle is
            // zero, which resets links to no tilt.
            for (int i = 1, max = m_Marks.Length; i < max; i++)
            {
                m_Marks[i].localPosition = new Vector3(0, 0, m_MarksLength[i]);
                m_Marks[i].localEulerAngles = new Vector3(m_MarksAngle, 0f, 0f);
            }
        }
    }
} // namespace JuegoMatch.MatchSummary
