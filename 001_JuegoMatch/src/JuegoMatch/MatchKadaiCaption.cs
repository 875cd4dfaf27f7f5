/*
 * Shows a floating NGUI caption, either a progress marker or an effect result made of a type
 * label, an up/down arrow and an absolute amount, colored by team side and sign. Create
 * instantiates the prefab under a parent and hides both sections. ShowInvokeCaption fills in the
 * result, starts its tweens and schedules the object's destruction. When a camera and target were
 * given, LateUpdate keeps the caption on the target's screen position every frame.
 */
using UnityEngine;
using FOX3api;

namespace JuegoMatch
{
    public class MatchKadaiCaption : MonoBehaviour
    {
        [Header("進捗のみ"), SerializeField] private Transform m_Progress;
        [Header("発動のみ"), SerializeField] private Transform m_Invoke;

        [SerializeField, Header("自軍")] Color UserUpColor;
        [SerializeField] Color UserDownColor;
        [Header("敵軍"), SerializeField] Color OpponentUpColor;
        [SerializeField] Color OpponentDownColor;

        [SerializeField] float TweenDistance;
        [SerializeField] TweenPosition m_TweenPosition;
        [SerializeField] TweenAlpha m_TweenAlpha;

        [SerializeField] UILabel m_KadaiType;
        [SerializeField] UISprite m_Arrow;
        [SerializeField] UISprite m_ArrowOutline;
        [SerializeField] UILabel m_Points;

        Camera m_Camera;
        Transform m_TargetTransform;

        public static MatchKadaiCaption Create(GameObject parent, GameObject prefab, Camera camera = null, Transform captionRoot = null)
        {
            GameObject go = NGUITools.AddChild(parent, prefab);
            var kadaiCaption = go.GetComponent<MatchKadaiCaption>();
            kadaiCaption.Init(camera, captionRoot);
            return kadaiCaption;
        }

        void Init(Camera camera, Transform captionRoot)
        {
            m_Camera = camera;
            m_TargetTransform = captionRoot;
            m_Progress.gameObject.SetActive(false);
            m_Invoke.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. It sets the
        /// default colors and distance and wires fields by child name, so the prefab needs Progress
        /// and Invoke, with KadaiType, Arrow/Arrow, Arrow/Outline and Points under Invoke.
        /// </summary>
        void Reset()
        {
            UserUpColor = new Color32(178, 250, 255, 255);
            UserDownColor = new Color32(102, 204, 255, 255);
            OpponentUpColor = new Color32(255, 216, 235, 255);
            OpponentDownColor = new Color32(255, 124, 172, 255);
            TweenDistance = 40f;

            var tf = transform;
            m_Progress = tf.FindChild("Progress");
            m_Invoke = tf.FindChild("Invoke");
            m_KadaiType = m_Invoke.FindChild("KadaiType").GetComponent<UILabel>();
            var arrow = m_Invoke.FindChild("Arrow");
            m_Arrow = arrow.FindChild("Arrow").GetComponent<UISprite>();
            m_ArrowOutline = arrow.FindChild("Outline").GetComponent<UISprite>();
            m_Points = m_Invoke.FindChild("Points").GetComponent<UILabel>();
            m_TweenPosition = m_Invoke.GetComponent<TweenPosition>();
            m_TweenAlpha = m_Invoke.GetComponent<TweenAlpha>();
        }

        public void ShowProgressCaption()
        {
            m_Progress.gameObject.SetActive(true);
        }

        /// <summary>
        /// Any side other than Player gets the opponent colors.
        /// </summary>
        private Color GetColor(MatchDef.TeamSide targetPlayerSide, bool isPositive)
        {
            switch (targetPlayerSide)
            {
                case MatchDef.TeamSide.Player:
                    return isPositive ? UserUpColor : UserDownColor;
                default:
                    return isPositive ? OpponentUpColor : OpponentDownColor;
            }
        }

        public void ShowInvokeCaption(MatchDef.TeamSide targetPlayerSide, string type, ConfigPlayerParameterRarity parameter, PlayerStats effect, float lifeTime)
        {
            m_Invoke.gameObject.SetActive(true);

            // With no effect the configured reward is shown; otherwise the effect's summed params
            // are shown.
            int points = (null == effect) ? parameter.reward : effect.paramsSum;
            // Zero counts as positive, so it gets the up color and an unflipped arrow.
            bool isPositive = (0 <= points);

            Color color = GetColor(targetPlayerSide, isPositive);

            m_KadaiType.text = type;
            m_KadaiType.color = color;
            m_Arrow.color = color;
            UIBasicSprite.Flip flip = isPositive ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
            m_Arrow.flip = flip;
            m_ArrowOutline.flip = flip;
            // Direction is carried by the arrow, so only the magnitude is printed; for example,
            // -15 with a percent reward type shows "15%" with the arrow flipped vertically.
            var valueUnit = (parameter.rewardType == ConfigPlayerParameterValueType.PERCENT) ? "%" : string.Empty;
            m_Points.text = Mathf.Abs(points) + valueUnit;
            m_Points.color = color;

            // Position is set before the tweens start, so the first frame is not drawn at the
            // prefab's origin.
            UpdatePosition();
            // Positive values rise from 0 to TweenDistance and negative ones fall from
            // TweenDistance to 0; with the default of 40, a loss slides down 40 units.
            m_TweenPosition.from = new Vector3(0f, isPositive ? 0 : TweenDistance, 0f);
            m_TweenPosition.to = new Vector3(0f, isPositive ? TweenDistance : 0, 0f);
            m_TweenPosition.PlayForward();
            m_TweenAlpha.PlayForward();

            // The caption is destroyed lifeTime seconds from now, whatever state its tweens are
            // in.
            Destroy(this.gameObject, lifeTime);
        }

        private void UpdatePosition()
        {
            // Camera and target default to null in Create; in that case the caption keeps its
            // local position.
            if ((null != m_Camera) && (null != m_TargetTransform))
            {
                transform.localPosition = NGUIUtil.WorldToScreenPoint(m_Camera, m_TargetTransform.position);
            }
        }

        private void LateUpdate()
        {
            UpdatePosition();
        }
    }
}
