/*
 * Shows the summary ball as an actual model plus a mirror model. Every LateUpdate places the
 * mirror from the parent's height and the ball's scale, and copies the actual model's rotation.
 * Running in LateUpdate lets it use positions and angles set earlier in the same frame.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryBall : MonoBehaviour
    {
        [SerializeField]
        private Transform m_ActualModel;

        [SerializeField]
        private Transform m_MirrorModel;

        public Transform ActualModel { get { return m_ActualModel; } }

        public static SummaryBall Create(GameObject parent, GameObject prefab)
        {
            var go = GameObjectHelper.Instantiate(prefab);
            go.transform.SetParent(parent.transform);
            go.transform.localPosition = prefab.transform.localPosition;
            go.transform.localRotation = prefab.transform.localRotation;
            go.transform.localScale = prefab.transform.localScale;

            var ball = go.GetComponent<SummaryBall>();
            ball.Init();
            return ball;
        }

        void Init()
        { }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; it fills both
        /// fields by child path.
        /// </summary>
        void Reset()
        {
            Transform trans = transform;
            m_ActualModel = trans.FindChild("Actual/FBX");
            m_MirrorModel = trans.FindChild("Mirror/FBX");
        }

        void LateUpdate()
        {
            // 位置を上下反転
            Vector3 myLocalPosition = transform.parent.localPosition;
            Vector3 myLocalScale = transform.localScale;
            // Offset is twice the parent's local height divided by the ball's Y scale. A parent
            // height of 1 with scale 0.5 gives 4.
            m_MirrorModel.transform.localPosition = new Vector3(0, (myLocalPosition.y / myLocalScale.y) * 2f, 0);

            Vector3 actualLocalEuler = m_ActualModel.transform.localEulerAngles;
            m_MirrorModel.transform.localEulerAngles = new Vector3(actualLocalEuler.x, actualLocalEuler.y, actualLocalEuler.z);
        }
    }
} // namespace JuegoMatch.MatchSummary
