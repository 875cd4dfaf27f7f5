/*
 * Turns the actual bottom and stamina parts of the icon so they face against the camera's forward
 * direction every LateUpdate. The mirror bottom gets the same facing with its local X rotation
 * negated, so it shows as a reflection. Nothing turns until Create has handed in a camera.
 */
using UnityEngine;

namespace JuegoMatch.MatchSummary
{
    /// <summary>
    /// サマリー用の選手ビルボード
    /// </summary>
    public class SummaryPlayerBillboard : MonoBehaviour
    {
        [SerializeField]
        private Transform m_ActualBottom;
        [SerializeField]
        private Transform m_Stamina;
        [SerializeField]
        private Transform m_MirrorBottom;

        private Camera m_Camera;

        public static SummaryPlayerBillboard Create(GameObject go, Camera camera)
        {
            SummaryPlayerBillboard billboard = go.GetComponent<SummaryPlayerBillboard>();
            billboard.Init(camera);
            return billboard;
        }

        private void Init(Camera camera)
        {
            m_Camera = camera;
        }

        /// <summary>
        /// Editor reset hook that fills the serialized fields by path; it expects
        /// Icon/Actual/Bottom/Center/Stamina and Icon/Mirror/Bottom under this object.
        /// </summary>
        private void Reset()
        {
            var iconTrans = transform;
            var rootTrans = iconTrans.FindChild("Icon");
            m_ActualBottom = rootTrans.FindChild("Actual/Bottom");
            m_Stamina = m_ActualBottom.FindChild("Center/Stamina");
            m_MirrorBottom = rootTrans.FindChild("Mirror/Bottom");
        }

        /// <summary>
        /// Runs in LateUpdate so the facing uses the camera pose after this frame's Update calls
        /// have moved it.
        /// </summary>
        private void LateUpdate()
        {
            if (m_Camera != null)
                UpdateDirection();
        }

        /// <summary>
        /// After copying the actual bottom's facing, the mirror's local X angle is negated; for
        /// example, 20 degrees becomes -20, which tilts the mirror the opposite way.
        /// </summary>
        private void UpdateDirection()
        {
            m_ActualBottom.transform.forward = -m_Camera.transform.forward;
            m_Stamina.transform.forward = -m_Camera.transform.forward;
            m_MirrorBottom.transform.forward = m_ActualBottom.transform.forward;
            var euler = m_MirrorBottom.transform.localEulerAngles;
            euler.x *= -1f;
            m_MirrorBottom.transform.localEulerAngles = euler;
        }
    }
}
