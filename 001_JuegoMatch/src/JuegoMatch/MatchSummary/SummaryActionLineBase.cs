/*
 * Base behaviour for a summary line effect that runs from one point to another in the XZ plane.
 * SetDistance resets the timers and the step, stores the finish callback, and turns and places the
 * object at the start point. Subclasses drive the marks through the UpdateMark hooks and
 * UpdateWaiting, which scales time by the focus scene's playback speed.
 */
using UnityEngine;
namespace JuegoMatch.MatchSummary
{
    public class SummaryActionLineBase : UnityEngine.MonoBehaviour
    {
        protected MatchDef.TeamSide m_Side;
        protected float m_TotalDistance;
        protected float m_TimePerMark;
        protected float m_TotalTimer;
        protected float m_MarkTimer;
        protected float m_WaitingTimer;
        protected System.Action m_Callback;
        protected Step m_Step;

        protected float TotalTime = 0.3f;
        protected float WaitingTime = 0.18f;

        protected enum Step
        {
            Init,
            Update,
            Pause,
            Wait,
            Finish,
        }

        protected virtual void Init(MatchDef.TeamSide side)
        {
            m_Side = side;
        }
        /// <summary>
        /// Called before each run. The stored distance is the full 3D length, while the rotation
        /// and position use only X and Z and keep the object's own height.
        /// </summary>
        public virtual void SetDistance(UnityEngine.Vector3 from, UnityEngine.Vector3 to, System.Action callback)
        {
            m_Callback = callback;
            m_Step = Step.Init;
            m_TotalDistance = CalcDistance(from, to);
            m_TimePerMark = 0.0f;
            m_TotalTimer = 0.0f;
            m_MarkTimer = 0.0f;
            m_WaitingTimer = 0.0f;

            var tf = this.transform;
            tf.localEulerAngles = new UnityEngine.Vector3(0, CalcAngle(from, to), 0);
            tf.localPosition = new UnityEngine.Vector3(from.x, tf.localPosition.y, from.z);
        }
        protected virtual bool UpdateMark()
        {
            return true;
        }
        protected virtual void UpdateMarkFinish()
        {
        }

        public bool IsMoving()
        {
            return m_Step == Step.Update || m_Step == Step.Wait;
        }
        public void SetPause(bool isPause)
        {
            // Resuming always returns to Update, whatever step was active before the pause.
            m_Step = isPause ? Step.Pause : Step.Update;
        }
        public void Hide()
        {
            m_Step = Step.Init;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns true while still waiting and false once the scaled time passes WaitingTime. At
        /// speed 2 and 60 fps about 0.033 is added per frame, so the sixth call returns false.
        /// </summary>
        protected bool UpdateWaiting()
        {
            float playbackSpeed = Torravan.SingletonMono<JuegoSceneManager>.instance.speedPlayback;
            m_WaitingTimer += UnityEngine.Time.deltaTime * playbackSpeed;
            if (WaitingTime < m_WaitingTimer)
                return false;
            return true;
        }
        protected float CalcDistance(UnityEngine.Vector3 from, UnityEngine.Vector3 to)
        {
            return (to - from).magnitude;
        }
        protected float CalcAngle(UnityEngine.Vector3 from, UnityEngine.Vector3 to)
        {
            // Gives the yaw measured from +Z toward +X; a target straight along +X gives 90
            // degrees.
            float angle = UnityEngine.Mathf.Atan2(to.x - from.x, to.z - from.z);
            return angle * UnityEngine.Mathf.Rad2Deg;
        }
    }
}
