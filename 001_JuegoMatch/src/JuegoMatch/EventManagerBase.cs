/*
 * Generic singleton base used by the camera and frame event managers. LoadEvent activates or
 * instantiates the event object for a scene and takes its Animator. The shown subclasses override
 * LoadEventPrefab to load and cache the prefab, choose a state in their own StartEvent and advance
 * playTime in UpdateEvent, while PlayTime here samples the Animator pose at a given time. The
 * fields hold the state these steps share: the active event object, its Animator, the chosen state
 * and clip, the copied events and the play clock.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class EventManagerBase<T> : SingletonMono<T> where T : Component
    {
        protected GameObject eventScene;
        protected Animator animator;
        protected string currentStateName;
        protected AnimationClip currentAnimationClip;
        protected string sceneName;
        /// <summary>
        /// Seconds of event playback, advanced by the subclasses' UpdateEvent and set directly by
        /// PlayTime; it is kept apart from the Animator's own time.
        /// </summary>
        protected float playTime;

        public class LastPlayTime
        {
            public string stateName;
            public float normalizedTime;
        };
        /// <summary>
        /// State name and normalized time most recently sampled by PlayTime.
        /// </summary>
        LastPlayTime lastPlayTime = new LastPlayTime();

        protected AnimationEventClone[] animationEvents;

        /// <summary>
        /// Hidden event objects keyed by scene name; only the first prefab cached for a name is
        /// kept.
        /// </summary>
        Dictionary<string, GameObject> cacheEventObject = new Dictionary<string, GameObject>();

        /// <summary>
        /// Multiplies the frame time in the subclasses' UpdateEvent; their StartEvent resets it to
        /// 1.
        /// </summary>
        protected float currentPlaySpeed = 1.0f;

        /// <summary>
        /// リソースキャッシュ削除
        /// </summary>
        public virtual void ClearCache()
        {
            //リソースキャッシュをクリア
            foreach (var item in cacheEventObject)
            {
                Destroy(item.Value);
            }
            cacheEventObject.Clear();
        }

        protected void CacheEventObject(GameObject prf, string sceneName, string eventObjectName)
        {
            if (!cacheEventObject.ContainsKey(sceneName))
            {
                if ((prf == null))
                {
                    DebugUtils.LogError(sceneName + "," + eventObjectName + " is null !!", DebugUtils.Hockey.SEND_ALWAYS);
                }

                var go = GameObjectHelper.Instantiate<GameObject>(prf);
                go.transform.SetParent(base.transform);
                go.name = eventObjectName;
                go.SetActive(false);
                cacheEventObject[sceneName] = go;
            }
        }

        /// <summary>
        /// イベントプレハブの読み込み
        /// </summary>
        public virtual GameObject LoadEventPrefab(string sceneName)
        {
            return null;
        }

        /// <summary>
        /// Makes the event object of a scene current. A cached scene is shown and every other
        /// cached object hidden. Otherwise LoadEventPrefab is called, which in the shown subclasses
        /// also caches a hidden copy, and a separate instance is placed under the active scene, so
        /// the next call for the same name takes the cached path and uses the cached copy.
        /// </summary>
        public void LoadEvent(string sceneName)
        {
            this.sceneName = sceneName;

            if (cacheEventObject.ContainsKey(sceneName))
            {
                foreach (var item in cacheEventObject)
                {
                    var go = item.Value;
                    if (item.Key == sceneName)
                    {
                        go.SetActive(true); //表示
                        animator = go.GetComponent<Animator>();
                        this.eventScene = go;
                    }
                    else
                    {
                        go.SetActive(false); //非表示
                    }
                }
            }
            else
            {
                // The previous event scene is destroyed before the first load of a new scene; if
                // that scene was cached it is only hidden.
                if (eventScene != null && cacheEventObject.ContainsValue(eventScene))
                {
                    eventScene.SetActive(false); //非表示
                }
                else
                {
                    GameObjectHelper.Destroy(eventScene);
                }
                //アクティブシーン取得
                var currentScene = SceneManager.instance.GetNowSceneGameObject();
                var prf = LoadEventPrefab(sceneName);
                // A null prefab, as the base implementation returns, ends the load here, before
                // the Animator speed is set.
                if (prf == null)
                {
                    return;
                }
                var go = GameObjectHelper.Instantiate<GameObject>(prf);
                go.transform.parent = currentScene.transform;
                this.eventScene = go;
                animator = go.GetComponent<Animator>();
            }

            // Speed is reset to 1 on every completed load; the subclasses' StartEvent later sets
            // it to 0.
            animator.speed = 1.0f;
        }

        public void SetAnimatorSpeed(float speed)
        {
            if (animator != null)
            {
                animator.speed = speed;
            }
        }

        public void SetSpeed(float speed)
        {
            currentPlaySpeed = speed;
        }

        public float GetSpeed()
        {
            return currentPlaySpeed;
        }

        /// <summary>
        /// Jumps the Animator to a time in seconds on the current state. The time is divided by the
        /// clip length and clamped to 0..1, so 1 s of a 4 s clip gives 0.25 and 6 s gives 1.
        /// Update(0) applies the pose at once without advancing it. A clip with zero or negative
        /// length is skipped, which also avoids the division; currentAnimationClip must already be
        /// set by StartEvent.
        /// </summary>
        public void PlayTime(float playTime)
        {
            if (animator == null)
            {
                return;
            }

            if (currentAnimationClip.length <= 0f)
            {
                return;
            }

            this.playTime = playTime;
            float normalizedTime = playTime / currentAnimationClip.length;
            normalizedTime = Mathf.Clamp01(normalizedTime);
            animator.Play(currentStateName, 0, normalizedTime);
            animator.Update(0f);

            if (lastPlayTime.stateName == currentStateName &&
                lastPlayTime.normalizedTime == normalizedTime &&
                MatchWork.instance.playeMode == MatchWork.PlayMode.Edit)
            {
                return;
            }

            lastPlayTime.stateName = currentStateName;
            lastPlayTime.normalizedTime = normalizedTime;
        }

        /// <summary>
        /// Reads the time from the Animator's current state on layer 0 rather than from playTime,
        /// as normalized time multiplied by state length, e.g. 0.5 of a 3 s state gives 1.5.
        /// </summary>
        public float GetPlayTime()
        {
            if (animator == null)
            {
                return 0.0f;
            }

            var currInfo = animator.GetCurrentAnimatorStateInfo(0);
            float currEventTime = currInfo.normalizedTime * currInfo.length;
            return currEventTime;
        }

        public string GetCurrentStateName()
        {
            return currentStateName;
        }
    }
}
