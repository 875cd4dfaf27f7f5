/*
 * Drives the summary camera by switching between a wide camera and a rail camera that live on the
 * same object. Create adds both to the object, keeps its Camera and starts them disabled.
 * SetCameraType enables one of them and records the scene type. That type decides whether SetBall,
 * LookAt and IsMoving reach the rail camera or do nothing. Zoom, SetPause, Clear and InitLookat go
 * to the rail camera whatever the type. Until SetCameraType runs, the scene type is the enum's
 * default value.
 */
using UnityEngine;
using System;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class MatchSummaryCameraManager : SingletonMono<MatchSummaryCameraManager>
    {
        private Camera m_Camera;
        private WideCamera m_WideCamera;
        private SummaryRailCamera m_RailCamera;

        private MatchSummarySceneTypes m_SceneType;

        public static MatchSummaryCameraManager Create(GameObject go)
        {
            var ctrl = go.AddComponent<MatchSummaryCameraManager>();
            ctrl.Init();
            return ctrl;
        }

        void Init()
        {
            Transform trans = transform;
            // Expects a Camera component on this same object; GetCamera returns whatever this
            // lookup found.
            m_Camera = trans.GetComponent<Camera>();
            m_WideCamera = WideCamera.Create(this.gameObject);
            m_RailCamera = SummaryRailCamera.Create(this.gameObject);

            // Both start disabled, so neither drives the view until SetCameraType chooses one.
            m_WideCamera.enabled = false;
            m_RailCamera.enabled = false;
        }

        public Camera GetCamera()
        {
            return m_Camera;
        }

        public void Clear()
        {
            m_RailCamera.Clear();
        }

        public void InitLookat()
        {
            m_RailCamera.InitLookat();
        }


        public void SetCameraType(MatchSummarySceneTypes type)
        {
            m_SceneType = type;

            switch (type)
            {
                case MatchSummarySceneTypes.Wide:
                    m_WideCamera.enabled = true;
                    m_RailCamera.enabled = false;
                    // The wide camera is cleared every time wide view is chosen, not only the
                    // first time.
                    m_WideCamera.Clear();
                    break;

                case MatchSummarySceneTypes.Normal:
                    m_WideCamera.enabled = false;
                    m_RailCamera.enabled = true;
                    break;
            }
        }

        public void SetBall(Transform ball)
        {
            switch (m_SceneType)
            {
                case MatchSummarySceneTypes.Wide:
                    break;

                case MatchSummarySceneTypes.Normal:
                    m_RailCamera.SetBall(ball);
                    break;
            }
        }

        public void LookAt(Transform ball, Vector3 to, Action callback)
        {
            switch (m_SceneType)
            {
                case MatchSummarySceneTypes.Wide:
                    break;

                case MatchSummarySceneTypes.Normal:
                    int turn = TurnSummary.instance.currentTurn;
                    // The rail camera gets the ball's local position, not its world position. The
                    // last argument is true only for the first turn: currentTurn 1 gives true, 2
                    // gives false.
                    m_RailCamera.LookAt(ball.transform.localPosition, to, callback, (turn <= 1));
                    break;
            }
        }

        public void Zoom(Vector3 zoomPoint, Action callback)
        {
            // Forwarded even in wide view, where LookAt and SetBall are ignored.
            m_RailCamera.Zoom(zoomPoint, callback);
        }

        public void SetPause(bool isPause)
        {
            m_RailCamera.SetPause(isPause);
        }

        public bool IsMoving()
        {
            switch (m_SceneType)
            {
                case MatchSummarySceneTypes.Wide:
                    // Wide view never reports that it is moving.
                    return false;

                case MatchSummarySceneTypes.Normal:
                    return m_RailCamera.IsMoving();
            }

            // Any scene type other than Wide or Normal also reports that the camera is not moving.
            return false;
        }
    }
} // namespace JuegoMatch.MatchSummary
