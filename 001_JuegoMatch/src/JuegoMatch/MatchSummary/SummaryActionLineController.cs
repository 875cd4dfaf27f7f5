/*
 * Creates one action line under its own transform for each DrawActionLine call, choosing the
 * prefab and line component by action type. It keeps every line it created in a list, so SetPause,
 * IsMoving and ClearAllLines reach all of them. None, shoot and goalkeeping draw nothing and call
 * the callback at once. An action matched by no case raises an assert and its callback is never
 * called. Create uses GetComponent, so the controller and its serialized prefab references must
 * already be on the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryActionLineController : MonoBehaviour
    {
        public enum PassType
        {
            Grounder,
            Long
        }

        [SerializeField]
        private GameObject m_PassLinePrefab;

        [SerializeField]
        private GameObject m_DribbleLinePrefab;

        [SerializeField]
        private GameObject m_DefenseLinePrefab;

        [SerializeField]
        private GameObject m_SupportLinePrefab;

        /// <summary>
        /// Lines created since the last ClearAllLines.
        /// </summary>
        private List<SummaryActionLineBase> m_Lines = new List<SummaryActionLineBase>();

        public static SummaryActionLineController Create(GameObject go)
        {
            var ctrl = go.GetComponent<SummaryActionLineController>();
            ctrl.Init();
            return ctrl;
        }

        void Init()
        { }

        void Reset()
        { }

        private GameObject InstantiatePrefab(GameObject prefab)
        {
            GameObject go = GameObjectHelper.Instantiate(prefab);
            go.transform.SetParent(this.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            return go;
        }

        public void DrawActionLine(
            MatchDef.TeamSide side, FOX3api.PlayerActionType action,
            Vector3 from, Vector3 to, Action callback)
        {
            switch (action)
            {
                case FOX3api.PlayerActionType.None:
                case FOX3api.PlayerActionType.SHOOT:
                case FOX3api.PlayerActionType.GOALKEEPING:
                    // Called synchronously before DrawActionLine returns, so the callback must not
                    // be null for these actions.
                    callback();
                    break;

                case FOX3api.PlayerActionType.PASS:
                    GameObject passLine = InstantiatePrefab(m_PassLinePrefab);
                    // The pass prefab must carry a SummaryActionLinePass; Create looks it up with
                    // GetComponent.
                    SummaryActionLinePass passComponent = SummaryActionLinePass.Create(passLine, side);
                    passComponent.SetDistance(from, to, callback);
                    m_Lines.Add(passComponent);
                    break;

                case FOX3api.PlayerActionType.DRIBBLE:
                    GameObject dribbleLine = InstantiatePrefab(m_DribbleLinePrefab);
                    SummaryActionLineDribble dribbleComponent = SummaryActionLineDribble.Create(dribbleLine, side);
                    dribbleComponent.SetDistance(from, to, callback);
                    m_Lines.Add(dribbleComponent);
                    break;

                // Marking and defense share the defense line.
                case FOX3api.PlayerActionType.Marking:
                case FOX3api.PlayerActionType.DEFENSE:
                    GameObject defenseLine = InstantiatePrefab(m_DefenseLinePrefab);
                    SummaryActionLineDefense defenseComponent = SummaryActionLineDefense.Create(defenseLine, side);
                    defenseComponent.SetDistance(from, to, callback);
                    m_Lines.Add(defenseComponent);
                    break;

                case FOX3api.PlayerActionType.PlayerMove:
                    GameObject supportLine = InstantiatePrefab(m_SupportLinePrefab);
                    SummaryActionLineSupport supportComponent = SummaryActionLineSupport.Create(supportLine, side);
                    supportComponent.SetDistance(from, to, callback);
                    m_Lines.Add(supportComponent);
                    break;

                default:
                    DebugUtils.Assert(
                        false, "Unknown action: " + action,
                        DebugUtils.Hockey.SEND_ALWAYS);
                    break;
            }
        }

        public void SetPause(bool isPause)
        {
            // The count is taken once, so lines added by a callback during this loop are not
            // paused.
            for (int i = 0, max = m_Lines.Count; i < max; i++)
            {
                m_Lines[i].SetPause(isPause);
            }
        }

        public bool IsMoving()
        {
            for (int i = 0, max = m_Lines.Count; i < max; i++)
            {
                // True as soon as any line is moving. An empty list gives false.
                if (m_Lines[i].IsMoving())
                {
                    return true;
                }
            }

            return false;
        }

        public void ClearAllLines()
        {
            for (int i = 0, max = m_Lines.Count; i < max; i++)
            {
                // Destroy only takes effect after the current frame. DetachChildren unparents
                // every child at once, including children that are not in m_Lines.
                Destroy(m_Lines[i].gameObject);
            }
            transform.DetachChildren();
            m_Lines.Clear();
        }
    }
} // namespace JuegoMatch.MatchSummary
