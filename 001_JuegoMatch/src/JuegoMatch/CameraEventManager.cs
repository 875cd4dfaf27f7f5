/*
 * Drives the match camera from animation events. Init indexes the named look-at points of a
 * stadium point prefab, and LoadEventPrefab, called through the base LoadEvent, loads and caches a
 * per-scene camera event object and camera animation object. StartEvent picks a clip state from
 * the phase, the reverse flag and the unique-player rule, then freezes the Animator. UpdateEvent
 * advances its own play clock each frame and passes every event whose time falls in the elapsed
 * window to OnEvent, which parses the event string as a CameraEventJson and switches
 * JuegoCameraManager to the matching camera mode. StartEvent must run after LoadEvent, because it
 * and UpdateEvent return early while no Animator is set.
 */
using Pathfinding.Serialization.JsonFx;
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class CameraEventManager : EventManagerBase<CameraEventManager>
    {
        /// <summary>
        /// Maps each direct child name of the instantiated stadium point prefab to its Transform;
        /// Point-type fixed cameras look up their target here by pointName.
        /// </summary>
        Dictionary<string, Transform> pointInfo = new Dictionary<string, Transform>();

        /// <summary>
        /// Hidden camera animation instances keyed by scene name, filled by CacheCameraAnimation
        /// and destroyed by ClearCache.
        /// </summary>
        Dictionary<string, GameObject> cacheCameraAnimation = new Dictionary<string, GameObject>();

        /// <summary>
        /// Last camera event parsed by OnEvent, set even when the target was not found and a
        /// warning was logged instead.
        /// </summary>
        public CameraEventJson lastCameraEventJson
        {
            get;
            private set;
        }

        /// <summary>
        /// Adds the manager as a component on the given object and runs Init, so the stadium points
        /// are indexed before any event is handled.
        /// </summary>
        public static CameraEventManager Create(GameObject go)
        {
            var cameraEventManager = go.AddComponent<CameraEventManager>();
            cameraEventManager.Init();
            return cameraEventManager;
        }

        void Init()
        {
            // Loads the stadium point prefab and instantiates one copy for this manager.
            var prf = BundleResource.Load<GameObject>("Init/Prefabs/SceneObject/SceneJuegoMatch/Stadium/StadiumPoint.prefab");
            var go = GameObjectHelper.Instantiate<GameObject>(prf);
            // Children with the same name overwrite each other, so only the last one is kept as a
            // point.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                var child = go.transform.GetChild(i).gameObject;
                pointInfo[child.name] = child.transform;
            }
            // Parenting under this manager keeps the point objects alive as long as the manager's
            // object.
            go.transform.parent = base.gameObject.transform;
        }

        /// <summary>
        /// Builds a sample Fixed/Point camera event, round-trips it through Serialize and
        /// Deserialize, and logs the JSON text.
        /// </summary>
        void Test()
        {
            var json = new CameraEventJson();
            json.type = CameraEventJson.Type.Fixed;
            json.cameraName = "test camera";
            json.phase = MatchDef.MatchPhase.Defense;
            json.juegoPlayerId = 2;
            json.watchType = CameraEventJson.WatchType.Point;
            json.pointName = "Point00";
            json.angleX = 45f;
            json.angleY = 98f;
            json.radius = 10f;
            var str = json.Serialize();
            json.Deserialize(str);
            DebugUtils.Log(str, DebugUtils.Hockey.SEND_NEVER);
        }

        /// <summary>
        /// リソースキャッシュ削除
        /// </summary>
        public override void ClearCache()
        {
            // The cached event objects held by the base class are destroyed before the camera
            // animation copies.
            base.ClearCache();

            //リソースキャッシュをクリア
            foreach (var item in cacheCameraAnimation)
            {
                // Unity defers Destroy to the end of the frame; the dictionary is cleared right
                // after, so later loads instantiate fresh copies.
                UnityEngine.Object.Destroy(item.Value);
            }
            cacheCameraAnimation.Clear();
        }

        /// <summary>
        /// Instantiates one hidden copy of the camera animation prefab per scene name; a later call
        /// for a scene already cached does nothing, even with a different prefab or name.
        /// </summary>
        private void CacheCameraAnimation(GameObject prf, string sceneName, string cameraAnimationName)
        {
            if (!cacheCameraAnimation.ContainsKey(sceneName))
            {
                var go = GameObjectHelper.Instantiate<GameObject>(prf);
                go.transform.SetParent(base.transform);
                go.name = cameraAnimationName;
                var anim = go.GetComponent<Animator>();
                if (anim != null)
                {
                    // 停止していて参照されないとエラーになるためとりあえず開始+更新しておく
                    anim.Play("CameraAnimation");
                    anim.Update(0f);
                }
                go.SetActive(false);
                cacheCameraAnimation[sceneName] = go;
            }
        }

        /// <summary>
        /// カメライベントオブジェクトのリソースパスを取得
        /// </summary>
        public static string GetCameraEventObjectPath(string sceneName)
        {
            // The scene name becomes a folder in the path, e.g. "A" gives
            // Init/MatchBundles/JuegoAnimations/A/Event/CameraEventObject.prefab.
            return "Init/MatchBundles/JuegoAnimations/" + sceneName + "/Event/CameraEventObject.prefab";
        }

        /// <summary>
        /// カメラアニメーションオブジェクトのリソースパスを取得
        /// </summary>
        public static string GetCameraAnimationPath(string sceneName)
        {
            return "Init/MatchBundles/JuegoAnimations/" + sceneName + "/Event/CameraAnimation.prefab";
        }

        /// <summary>
        /// イベントプレハブの読み込み
        /// </summary>
        public override GameObject LoadEventPrefab(string sceneName)
        {
            // Loads the camera event object prefab and caches a hidden copy through the base
            // class; the returned prefab is what LoadEvent instantiates under the current scene.
            var assetPath = GetCameraEventObjectPath(sceneName);
            var prf = BundleResource.Load<GameObject>(assetPath);
            //キャッシュに載せる
            CacheEventObject(prf, sceneName, "CameraEventObject_" + sceneName);

            // The camera animation prefab of the same scene is cached under the same scene key.
            var cameraPath = GetCameraAnimationPath(sceneName);
            var prfCamera = BundleResource.Load<GameObject>(cameraPath);
            CacheCameraAnimation(prfCamera, sceneName, "CameraAnimation_" + sceneName);

            return prf;
        }

        /// <summary>
        /// ステートのプレフィックスからランダムに次ステートを決定
        /// </summary>
        private string GetRandamStateName(AnimationClip[] clips, string prefix)
        {
            // Collects clip names equal to the prefix or starting with the prefix plus an
            // underscore, so "X_O" matches "X_O" and "X_O_2" but not "X_OR". With no match,
            // Range(0, 0) returns 0 and indexing the empty list throws, so at least one clip must
            // match.
            List<string> selections = new List<string>();
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].name == prefix || clips[i].name.IndexOf(prefix + "_") == 0)
                {
                    selections.Add(clips[i].name);
                }
            }

            // Integer Random.Range excludes the upper bound, so each index from 0 to Count - 1 can
            // be chosen with equal chance.
            int randam = UnityEngine.Random.Range(0, selections.Count);
            var randamClipName = selections[randam];

            return randamClipName;
        }

        /// <summary>
        /// Builds the state prefix from the unique flag, the phase and the reverse flag, then
        /// returns a random matching clip name. For example offense, reverse and unique give
        /// UniqueCameraEventAnimation_OR when a state of that exact name exists, and fall back to
        /// UniqueCameraEventAnimation_O otherwise.
        /// </summary>
        private string GetPlayStateName(MatchDef.MatchPhase phase, bool isReverse, bool isUnique)
        {
            string prefix = "CameraEventAnimation";
            if (isUnique)
            {
                prefix = "Unique" + prefix;
            }

            string playStateName;
            string stateSuffix = string.Empty;
            if (isReverse) { stateSuffix = "R"; }
            // The existence check asks the Animator for a state while the random pick scans clip
            // names, so states and clips are expected to share names.
            var clips = animator.runtimeAnimatorController.animationClips;
            // Every phase other than Offense uses the _D set.
            if (phase == MatchDef.MatchPhase.Offense)
            {
                var bufPrefix = prefix + "_O";
                if (AnimatorHelper.IsExistState(animator, bufPrefix + stateSuffix))
                {
                    playStateName = GetRandamStateName(clips, bufPrefix + stateSuffix);
                }
                else
                {
                    playStateName = GetRandamStateName(clips, bufPrefix);
                }
            }
            else
            {
                var bufPrefix = prefix + "_D";
                if (AnimatorHelper.IsExistState(animator, bufPrefix + stateSuffix))
                {
                    playStateName = GetRandamStateName(clips, bufPrefix + stateSuffix);
                }
                else
                {
                    playStateName = GetRandamStateName(clips, bufPrefix);
                }
            }

            return playStateName;
        }

        /// <summary>
        /// Returns true when any event in the named clip targets a player that SearchTargetPlayer
        /// reports as unique; events aimed at the ball or a fixed point are ignored, and a clip
        /// name that is not found gives false.
        /// </summary>
        private bool IsLookatUniquePlayer(AnimationClip[] clips, string stateName)
        {
            AnimationClip clip = null;
            foreach (var item in clips)
            {
                if (item.name == stateName)
                {
                    clip = item;
                    break;
                }
            }

            if (clip != null)
            {
                // Events are read from a copy of the clip's event list, and each string parameter
                // is parsed as a CameraEventJson.
                var events = AnimationEventClone.CopyTo(clip.events);
                foreach (var eve in events)
                {
                    var jsonStr = eve.stringParameter;
                    var json = new CameraEventJson();
                    json.Deserialize(jsonStr);
                    var isViewPlayerEvent = GetPlayerTrans(json);
                    if (isViewPlayerEvent)
                    {
                        // カメライベントのターゲットプレイヤー取得
                        var tarPlayer = JuegoSceneManager.instance.SearchTargetPlayer(json.phase, json.juegoPlayerId);
                        if (tarPlayer != null && tarPlayer.isUnique)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tells whether a camera event is aimed at a player by phase and id: Fixed with watchType
        /// Player, Fixed with watchType None and an id of 0 or more, Practice, and PlayerFixed.
        /// These are the cases in which OnEvent calls GetPlayerTransform; any other type or watch
        /// type gives false.
        /// </summary>
        private bool GetPlayerTrans(CameraEventJson cej)
        {
            bool flag = false;

            switch (cej.type)
            {
            case CameraEventJson.Type.Fixed:
                {
                    switch (cej.watchType)
                    {
                    case CameraEventJson.WatchType.None:
                        if (cej.juegoPlayerId >= 0)
                        {
                            flag = true;
                        }
                        break;
                    case CameraEventJson.WatchType.Player:
                        flag = true;
                        break;
                    }
                }
                break;
            case CameraEventJson.Type.Practice:
                {
                    flag = true;
                }
                break;
            case CameraEventJson.Type.PlayerFixed:
                {
                    flag = true;
                }
                break;
            }

            return flag;
        }

        /// <summary>
        /// Prepares a camera event for manual playback. With isUniquAutoCheck set, the passed
        /// isUnique is ignored and replaced by whether the normally chosen clip looks at a unique
        /// player. The unique variant is then played only if its clip carries at least one event.
        /// </summary>
        public void StartEvent(MatchDef.MatchPhase phase, bool isReverse, bool isUnique, bool isUniquAutoCheck)
        {
            if (animator == null)
            {
                return;
            }

            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;

            // The normal state is chosen first in every case: the auto check inspects its events,
            // and it stays the fallback when the unique clip has none.
            var playStateName = GetPlayStateName(phase, isReverse, false);
            if (isUniquAutoCheck)
            {
                //ターゲットが個別チーム変更に関わるかチェック
                var check = IsLookatUniquePlayer(clips, playStateName);
                isUnique = check;
            }

            if (isUnique)
            {
                var uniqueStateName = GetPlayStateName(phase, isReverse, true);
                var clip = AnimatorHelper.GetAnimationClip(clips, uniqueStateName);
                if (clip.events.Length > 0)
                {
                    playStateName = uniqueStateName;
                }
            }

            // Resets the event clock and speed and sets the Animator speed to 0, so the Animator
            // does not advance on its own and the base PlayTime samples the pose instead; the
            // event list is copied from the chosen clip for UpdateEvent to scan.
            currentStateName = playStateName;
            currentAnimationClip = AnimatorHelper.GetAnimationClip(clips, this.currentStateName);
            SetSpeed(1f);
            playTime = 0f;
            animator.speed = 0f;
            animationEvents = AnimationEventClone.CopyTo(this.currentAnimationClip.events);
        }

        void Update()
        {
        }

        /// <summary>
        /// Returns early until JuegoSceneManager reports isInit. Otherwise advances playTime by the
        /// frame time scaled by the manager speed and the scene's speedPlayback, and fires each
        /// event in the half-open window [previous, new). Windows of adjacent frames touch but
        /// never overlap, so an event fires once; for example, with a 0.02 s step from 0.48, events
        /// at 0.48 and 0.49 fire but one at exactly 0.5 waits for the next frame. A zero or
        /// negative step leaves the window empty and fires nothing.
        /// </summary>
        public void UpdateEvent()
        {
            if (animator == null || !JuegoSceneManager.instance.isInit)
            {
                return;
            }
            float deltaTime = Time.deltaTime * this.currentPlaySpeed * JuegoSceneManager.instance.speedPlayback;
            float prevTime = playTime;
            float nowTime = playTime + deltaTime;
            playTime += deltaTime;
            for (int i = 0; i < animationEvents.Length; i++)
            {
                var ae = animationEvents[i];
                if (ae.time >= prevTime && ae.time < nowTime)
                {
                    OnEvent(ae);
                }
            }
        }

        /// <summary>
        /// Applies one camera event. An empty string parameter is ignored and leaves
        /// lastCameraEventJson unchanged; otherwise the post effect is switched from isDOF for
        /// every type before the camera mode changes.
        /// </summary>
        public void OnEvent(AnimationEventClone ae)
        {
            string prm = ae.stringParameter;
            if (string.IsNullOrEmpty(prm))
            {
                return;
            }

            //カメライベントjson読み込み
            var cameraEventJson = new CameraEventJson();
            cameraEventJson.Deserialize(prm);
            JuegoCameraManager.instance.SetPostEffectEnable(cameraEventJson.isDOF);
            switch (cameraEventJson.type)
            {
            case CameraEventJson.Type.Default:
                JuegoCameraManager.instance.SetDefaultCamera();
                break;
            case CameraEventJson.Type.Anime:
                JuegoCameraManager.instance.SetAnimationCamera(sceneName, cameraEventJson.cameraName);
                break;
            case CameraEventJson.Type.Fixed:
                {
                    Transform target = null;
                    float offsetY = 0f;//注視対象から上にオフセット
                    // None with a negative player id means the ball, and None with an id of 0 or
                    // more behaves like Player. Ball targets get the configured upward look-at
                    // offset, while player targets aim at the hips bone with no offset.
                    switch (cameraEventJson.watchType)
                    {
                    case CameraEventJson.WatchType.None:
                        if (cameraEventJson.juegoPlayerId < 0)
                        {
                            target = JuegoSceneManager.instance.GetBall();
                            offsetY = GameConfig.juegoMatchConfig.ballLookatOffsetY;
                        }
                        else
                        {
                            target = JuegoSceneManager.instance.GetPlayerTransform(cameraEventJson.phase, cameraEventJson.juegoPlayerId, HumanBodyBones.Hips);
                        }
                        break;
                    case CameraEventJson.WatchType.Ball:
                        target = JuegoSceneManager.instance.GetBall();
                        offsetY = GameConfig.juegoMatchConfig.ballLookatOffsetY;
                        break;
                    case CameraEventJson.WatchType.Player:
                        target = JuegoSceneManager.instance.GetPlayerTransform(cameraEventJson.phase, cameraEventJson.juegoPlayerId, HumanBodyBones.Hips);
                        break;
                    case CameraEventJson.WatchType.Point:
                        // The point name must be a child name of the stadium point prefab; the
                        // Dictionary indexer throws KeyNotFoundException otherwise.
                        target = pointInfo[cameraEventJson.pointName];
                        break;
                    }
                    // Unity's bool conversion treats null and destroyed objects alike; either case
                    // logs the event through DispErrorDialog instead of moving the camera.
                    if (target)
                    {
                        JuegoCameraManager.instance.SetFixedCamera(cameraEventJson, target, offsetY);
                    }
                    else
                    {
                        DispErrorDialog(cameraEventJson);
                    }
                }
                break;
            case CameraEventJson.Type.Rail:
                JuegoCameraManager.instance.SetRailCamera(cameraEventJson.cameraName);
                break;
            case CameraEventJson.Type.Practice:
                {
                    Transform target = JuegoSceneManager.instance.GetPlayerTransform(cameraEventJson.phase, cameraEventJson.juegoPlayerId, HumanBodyBones.Hips);
                    if (target)
                    {
                        float offsetY = GameConfig.juegoMatchConfig.practiceLookatOffsetY;
                        JuegoCameraManager.instance.SetPracticeCamera(target, offsetY);
                    }
                    else
                    {
                        DispErrorDialog(cameraEventJson);
                    }
                }
                break;
            case CameraEventJson.Type.BallFixed:
                {
                    // BallFixed needs no target lookup and passes only the ball offset.
                    float offsetY = GameConfig.juegoMatchConfig.ballLookatOffsetY;
                    JuegoCameraManager.instance.SetBallFixedCamera(cameraEventJson, offsetY);
                }
                break;

            case CameraEventJson.Type.PlayerFixed:
                {
                    Transform target = JuegoSceneManager.instance.GetPlayerTransform(cameraEventJson.phase, cameraEventJson.juegoPlayerId, HumanBodyBones.Hips);

                    if (target)
                    {
                        float offsetY = GameConfig.juegoMatchConfig.playerLookatOffsetY;
                        JuegoCameraManager.instance.SetPlayerFixedCamera(cameraEventJson, target, offsetY);
                    }
                    else
                    {
                        DispErrorDialog(cameraEventJson);
                    }
                }
                break;
            }

            // Recorded for every type, including the failure paths and types that none of the
            // cases match.
            lastCameraEventJson = cameraEventJson;
        }

        /// <summary>
        /// Writes a warning to the log, not a dialog, holding the serialized event, the scene name,
        /// the type, the phase and the player id.
        /// </summary>
        private void DispErrorDialog(CameraEventJson cej)
        {
            string errStr = "error event json : " + cej.Serialize() + "\n";
            errStr += "sceneName : " + sceneName + "\n";
            errStr += "type : " + cej.type + "\n";
            errStr += "phase : " + cej.phase + "\n";
            errStr += "juegoPlayerId : " + cej.juegoPlayerId + "\n";
            DebugUtils.LogWarning(errStr, DebugUtils.Hockey.SEND_NEVER);
        }
    }
}
