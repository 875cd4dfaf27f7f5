/*
 * Challenge icon that follows a player on screen and either plays an Animator state for progress
 * or invocation, or shows a still image for drop and completion. Create instantiates the prefab
 * under a parent and hides the progress and invoke sections. A Show method then stores the follow
 * target and callbacks, loads the item's texture, and plays a state or shows the icon statically.
 * While it animates, Update polls for the state's end, then calls the completion callback and
 * destroys the icon; OnVisibledEventTrigger can freeze the Animator until the pause check allows
 * it to continue. LateUpdate projects the target plus an offset into UI space every frame.
 */
using UnityEngine;
using FOX3api;
using System;

namespace JuegoMatch
{
    public class MatchPlayerKadaiIcon : MonoBehaviour
    {
        private enum Step
        {
            Init,
            Animation,
            Finish,
        }

        const string PlayerKadaiProgressAnimation = "Match_PlayerKadai_Progress";
        const string PlayerKadaiInvokeAnimation = "Match_PlayerKadai_Invoke";

        [SerializeField] Animator m_Animator;

        [SerializeField, Header("課題アイコン")] UITexture m_OrderKadaiIcon;
        [SerializeField] UISprite m_UniqueKadaiIcon;

        [Header("進捗のみ"), SerializeField] private Transform m_Progress;
        [Header("発動のみ"), SerializeField] private Transform m_Invoke;
        [SerializeField] UITexture m_InvokeIconAdd;

        Camera m_Camera;
        Transform m_TargetPlayer;
        /// <summary>
        /// World-space offset added to the target position; it stays zero unless ShowInvoke is
        /// called with isMatch.
        /// </summary>
        Vector3 m_Adjustion;

        string m_PlayingStateName;
        Action m_AppearancedCallback;
        Func<bool> m_PauseCheckFunc;
        Action m_FullCompleteCallback;

        /// <summary>
        /// Starts as Init; only PlayAnimation moves it to Animation, so static icons never poll the
        /// Animator.
        /// </summary>
        Step m_Step;

        public static MatchPlayerKadaiIcon Create(GameObject parent, GameObject prefab, Camera camera = null)
        {
            GameObject go = NGUITools.AddChild(parent, prefab);
            var kadaiIcon = go.GetComponent<MatchPlayerKadaiIcon>();
            kadaiIcon.Init(camera);
            return kadaiIcon;
        }

        void Init(Camera camera)
        {
            m_Camera = camera;
            m_Progress.gameObject.SetActive(false);
            m_Invoke.gameObject.SetActive(false);
        }

        /// <summary>
        /// Editor Reset wiring by child name: Icon/OrderKadai, Icon/UniqueKadai, Progress, Invoke
        /// and Invoke/Icon_Add.
        /// </summary>
        void Reset()
        {
            var tf = transform;
            m_Animator = tf.GetComponent<Animator>();
            var icon = tf.FindChild("Icon");
            m_OrderKadaiIcon = icon.FindChild("OrderKadai").GetComponent<UITexture>();
            m_UniqueKadaiIcon = icon.FindChild("UniqueKadai").GetComponent<UISprite>();
            m_Progress = tf.FindChild("Progress");
            m_Invoke = tf.FindChild("Invoke");
            m_InvokeIconAdd = m_Invoke.FindChild("Icon_Add").GetComponent<UITexture>();
        }

        /// <summary>
        /// Shifts the depth of every child widget, inactive ones included, by the offset; for
        /// example, depth 5 adjusted by 10 becomes 15, which lets icons be stacked above one
        /// another.
        /// </summary>
        public void AdjustDepth(int depth)
        {
            var widgets = transform.GetComponentsInChildren<UIWidget>(true);
            for (int i = 0, len = widgets.Length; i < len; ++i)
            {
                widgets[i].depth += depth;
            }
        }

        public void ShowDrop(Transform parent, ConfigKadaiItem kadaiItem, bool isUniqueKadai, float lifeTime)
        {
            ShowPersonalKadai(parent, kadaiItem, isUniqueKadai, null);
            // No animation end will remove a still icon, so it is destroyed after lifeTime.
            Destroy(gameObject, lifeTime);
        }

        public void ShowJuegoProgress(ConfigKadaiItem kadaiItem, bool isUniqueKadai)
        {
            // A null parent leaves the icon unanchored, so LateUpdate does not move it.
            ShowPersonalKadai(null, kadaiItem, isUniqueKadai, PlayerKadaiProgressAnimation);
        }

        public void ShowSummaryProgress(Transform parent, ConfigKadaiItem kadaiItem, bool isUniqueKadai)
        {
            ShowPersonalKadai(parent, kadaiItem, isUniqueKadai, PlayerKadaiProgressAnimation);
        }

        public void ShowCompletion(Transform parent, ConfigKadaiItem kadaiItem, bool isUniqueKadai, float lifeTime)
        {
            ShowPersonalKadai(parent, kadaiItem, isUniqueKadai, null);
            Destroy(gameObject, lifeTime);
        }

        public void ShowInvoke(Transform parent, ConfigKadaiItem kadaiItem, bool isUniqueKadai, bool isMatch, Action appearancedCallback = null, Func<bool> pauseCheckFunc = null, Action fullCompleteCallback = null)
        {
            if (isMatch)
            {
                // Needs the camera given to Create. The horizontal part of the camera's forward,
                // turned a quarter turn, gives a sideways direction: forward (0,0,1) yields
                // (-1,0,0), which is scaled to 0.5 and raised by 0.3 to give (-0.5,0.3,0).
                Vector3 camForward = m_Camera.transform.forward;
                m_Adjustion = (new Vector3(-camForward.z, 0f, camForward.x)).normalized * 0.5f + new Vector3(0, 0.3f, 0);
            }
            ShowPersonalKadai(parent, kadaiItem, isUniqueKadai, PlayerKadaiInvokeAnimation, appearancedCallback: appearancedCallback, pauseCheckFunc: pauseCheckFunc, fullCompleteCallback: fullCompleteCallback);
        }

        void ShowPersonalKadai(Transform parent, ConfigKadaiItem kadaiItem, bool isUniqueKadai, string stateName, Action appearancedCallback = null, Func<bool> pauseCheckFunc = null, Action fullCompleteCallback = null)
        {
            // A null item leaves the icon untouched: no target, texture, animation or callbacks
            // are set.
            if (null != kadaiItem)
            {
                m_TargetPlayer = parent;
                m_AppearancedCallback = appearancedCallback;
                m_PauseCheckFunc = pauseCheckFunc;
                m_FullCompleteCallback = fullCompleteCallback;
                SetKadaiTexture(kadaiItem, isUniqueKadai, isInvoking: true);
                if (null != stateName)
                {
                    PlayAnimation(stateName);
                }
                else
                {
                    // With no state name the Animator is switched off so it cannot override the
                    // visibility set below, and appearance is reported at once.
                    m_Animator.enabled = false;
                    m_OrderKadaiIcon.gameObject.SetActive(true);
                    m_Progress.gameObject.SetActive(false);
                    m_Invoke.gameObject.SetActive(false);
                    if (null != m_AppearancedCallback)
                    {
                        m_AppearancedCallback();
                    }
                }
            }
        }

        public void ShowGroupOwnerKadai(Transform parent, ConfigKadaiItem kadaiItem, bool isUniqueKadai, Action onVisibledEventTriggerCallback)
        {
            // The assert reports a null item, and the guard below then skips setup.
            Torravan.DebugUtils.Assert(null != kadaiItem, "kadaiItem is null", Torravan.DebugUtils.Hockey.SEND_ALWAYS);

            if (null != kadaiItem)
            {
                m_TargetPlayer = parent;
                m_AppearancedCallback = onVisibledEventTriggerCallback;
                SetKadaiTexture(kadaiItem, isUniqueKadai, isInvoking: true);
                // No pause check or completion callback is set here, so the icon plays through and
                // destroys itself at the end.
                PlayAnimation(PlayerKadaiInvokeAnimation);
            }
        }

        public void Hide(bool animated)
        {
            // Restoring speed resumes an icon frozen by a pause, after which Update sees it finish
            // and destroys it; a non-animated hide destroys it immediately.
            if (animated)
            {
                m_Animator.speed = 1f;
            }
            else
            {
                Torravan.GameObjectHelper.SafeDestroy(gameObject);
            }
        }

        /// <summary>
        /// Reports appearance and, only when a pause check exists, freezes the Animator at this
        /// point; Update polls the check to resume it.
        /// </summary>
        void OnVisibledEventTrigger()
        {
            if (null != m_AppearancedCallback)
            {
                m_AppearancedCallback();
            }

            if (null != m_PauseCheckFunc)
            {
                m_Animator.speed = 0f;
            }
        }

        void SetKadaiTexture(ConfigKadaiItem kadaiItem, bool isUniqueKadai, bool isInvoking)
        {
            string path = kadaiItem.imageName;
            Texture2D texture = Torravan.SingletonMono<PlayerItemTextureLoader>.instance.LoadKadaiImageTexture(path);
            // If the texture fails to load, the previous textures and badge state are kept.
            if (null != texture)
            {
                m_OrderKadaiIcon.mainTexture = texture;
                m_UniqueKadaiIcon.gameObject.SetActive(isUniqueKadai);
                if (isInvoking)
                {
                    m_InvokeIconAdd.mainTexture = texture;
                }
            }
        }

        void PlayAnimation(string stateName)
        {
            m_Step = Step.Animation;
            m_PlayingStateName = stateName;
            m_Animator.Play(stateName);
        }

        bool IsFinishedAnimation(Animator animator)
        {
            var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            // Both conditions must hold: the state has played to its end and it is the state that
            // was requested, so a frame still showing an earlier state does not count as done.
            return (1f <= stateInfo.normalizedTime) && stateInfo.IsName(m_PlayingStateName);
        }

        void OnFinishedAnimation()
        {
            if (null != m_FullCompleteCallback)
            {
                m_FullCompleteCallback();
            }
            // The completion callback runs before destruction, so the manager's flag is set while
            // the icon still exists.
            Destroy(gameObject);
        }

        void Update()
        {
            switch(m_Step)
            {
                case Step.Init:
                    break;
                case Step.Animation:
                    // Resumption is checked only while frozen, and an exact zero speed marks the
                    // freeze set by OnVisibledEventTrigger.
                    if (null != m_PauseCheckFunc && 0f == m_Animator.speed)
                    {
                        // m_PauseCheckFunc()がfalseならば再開
                        if (!m_PauseCheckFunc())
                        {
                            m_Animator.speed = 1f;
                        }
                    }

                    // Checked even while frozen, but normalized time does not advance then, so the
                    // icon cannot finish until it is resumed.
                    if (IsFinishedAnimation(m_Animator))
                    {
                        OnFinishedAnimation();
                    }
                    break;
                case Step.Finish:
                    break;
            }
        }

        private void LateUpdate()
        {
            if ((null != m_Camera) && (null != m_TargetPlayer))
            {
                var world = m_TargetPlayer.transform.position + m_Adjustion;
                var pos = NGUIUtil.WorldToScreenPoint(m_Camera, world);
                // z is zeroed so the icon stays on the UI plane.
                transform.localPosition = new Vector3(pos.x, pos.y, 0f);
            }
        }
    }
}
