/*
 * Plays the non-camera frame events of a scene: effects, sounds, goal scoring, special effects and
 * triggers. It follows the same base flow as the camera manager, with LoadEvent, StartEvent and
 * per-frame UpdateEvent, but scales time by eventSpeedPlayback and dispatches EventJson records.
 * Init creates a hidden effect light and installs a default trigger handler that turns the light
 * on for a player. Callers may replace that handler and set an event callback; OnEvent invokes
 * both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class FrameEventManager : EventManagerBase<FrameEventManager>
    {
        /// <summary>
        /// Message id list passed to SetEffectSecond when the current scene is the first scenario
        /// scene; the same list instance is passed each time.
        /// </summary>
        private readonly List<int> tutorialMessageIds = new List<int>() { 57 };

        public EventJson lastEventJson
        {
            get;
            private set;
        }

        public delegate void CallbackEvent(EventJson.EventType eventType, EventJson eventJson);
        /// <summary>
        /// Called after the type switch for every parsed event, whatever its type; only one handler
        /// is held, and setting a new one replaces it.
        /// </summary>
        private CallbackEvent callbackEvent;

        public delegate void CallbackTrigger(EventJson.TriggerParam triggerParam, EventJson eventJson);

        public EffectLight effectLight00;
        /// <summary>
        /// Receives Trigger events; Init sets DefaultCallbackTrigger, and SetCallbackTrigger
        /// replaces that handler rather than adding to it.
        /// </summary>
        private CallbackTrigger callbackTrigger;

        public static FrameEventManager Create(GameObject go)
        {
            var frameEventManager = go.AddComponent<FrameEventManager>();
            frameEventManager.Init();
            return frameEventManager;
        }

        void Init()
        {
            // The light is created once, parented under this manager and kept hidden until an
            // EffectLight00 trigger shows it.
            effectLight00 = InitEffectLight(this.gameObject.transform);
            effectLight00.gameObject.SetActive(false);

            SetCallbackTrigger(DefaultCallbackTrigger);
        }

        public static EffectLight InitEffectLight(Transform parent)
        {
            var prf = BundleResource.Load<GameObject>("Init/MatchBundles/EffectsNew/Light/generic_british_large_194_1_0_light.prefab");
            var go = GameObjectHelper.Instantiate<GameObject>(prf);
            go.transform.SetParent(parent);
            var effectLight = EffectLight.Create(go);
            return effectLight;
        }

        /// <summary>
        /// Handles only EffectLight00 and aims the light at the first listed player of the event's
        /// phase; the event must carry at least one player id, or indexing the list throws.
        /// </summary>
        private void DefaultCallbackTrigger(EventJson.TriggerParam triggerParam, EventJson eventJson)
        {
            if (triggerParam == EventJson.TriggerParam.EffectLight00)
            {
                FrameEventManager.instance.SetEffectLightEnable(true, eventJson.phase, eventJson.juegoPlayerId[0]);
            }
        }

        public void SetCallbackEvent(CallbackEvent callback)
        {
            callbackEvent = callback;
        }

        public CallbackEvent GetCallbackEvent()
        {
            return callbackEvent;
        }

        public void SetCallbackTrigger(CallbackTrigger callback)
        {
            callbackTrigger = callback;
        }

        public CallbackTrigger GetCallbackTrigger()
        {
            return callbackTrigger;
        }

        void Test()
        {
            var json = new EventJson();
            json.eventType = EventJson.EventType.EffectSecond;
            json.juegoPlayerId = new List<int>() { 9 };
            json.soundEvents = new List<SoundEvent>() { new SoundEvent() };
            json.soundEvents[0].position = new Vector3(1, 2, 3);
            var str = json.Serialize();
            var readJson = new EventJson();
            readJson.Deserialize(str);
        }

        /// <summary>
        /// イベントオブジェクトのリソースパスを取得
        /// </summary>
        public static string GetEventObjectPath(string sceneName)
        {
            return "Init/MatchBundles/JuegoAnimations/" + sceneName + "/Event/EventObject.prefab";
        }

        /// <summary>
        /// イベントプレハブの読み込み
        /// </summary>
        public override GameObject LoadEventPrefab(string sceneName)
        {
            var assetPath = GetEventObjectPath(sceneName);
            var prf = BundleResource.Load<GameObject>(assetPath);
            //キャッシュに載せる
            CacheEventObject(prf, sceneName, "EventObject_" + sceneName);

            return prf;
        }

        /// <summary>
        /// Chooses the event state for the phase and freezes the Animator for manual sampling.
        /// Offense prefers EventAnimation and then EventAnimation_O, and every other phase uses
        /// EventAnimation_D. If none of these states exists, currentStateName keeps its previous
        /// value and that clip's events are used.
        /// </summary>
        public void StartEvent(MatchDef.MatchPhase phase)
        {
            if ( animator == null ) {
                return;
            }

            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
            SetSpeed(1f);
            playTime = 0f;
            animator.speed = 0f;

            if (phase == MatchDef.MatchPhase.Offense)
            {
                if (AnimatorHelper.IsExistState(animator, "EventAnimation"))
                {
                    currentStateName = "EventAnimation";
                }
                else if (AnimatorHelper.IsExistState(animator, "EventAnimation_O"))
                {
                    currentStateName = "EventAnimation_O";
                }
            }
            else
            {
                if (AnimatorHelper.IsExistState(animator, "EventAnimation_D"))
                {
                    currentStateName = "EventAnimation_D";
                }
            }

            currentAnimationClip = AnimatorHelper.GetAnimationClip(clips, this.currentStateName);
            animationEvents = AnimationEventClone.CopyTo(this.currentAnimationClip.events);

            // The light is hidden at each start, so a light shown during an earlier event does not
            // carry over.
            effectLight00.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows or hides the shared light. When showing it, the player is found by phase and id
        /// and the light targets that player's hips bone; hiding leaves the previous target in
        /// place.
        /// </summary>
        public void SetEffectLightEnable(bool flag, MatchDef.MatchPhase phase, int juegoPlayerId)
        {
            effectLight00.gameObject.SetActive(flag);
            if (flag)
            {
                var tarPlayer = JuegoSceneManager.instance.SearchTargetPlayer(phase, juegoPlayerId);
                var targetTrans = tarPlayer.animator.GetBoneTransform(HumanBodyBones.Hips);

                effectLight00.targetPlayer = targetTrans;
            }
        }

        void Update()
        {
        }

        /// <summary>
        /// Uses the same half-open window scan as the camera manager, so each event fires once per
        /// pass, but it scales time by the scene's eventSpeedPlayback instead of speedPlayback, so
        /// the two managers can run at separate rates.
        /// </summary>
        public void UpdateEvent()
        {
            if ( animator == null || !JuegoSceneManager.instance.isInit ) {
                return;
            }
            float deltaTime = Time.deltaTime * this.currentPlaySpeed * JuegoSceneManager.instance.eventSpeedPlayback;
            float prevTime = playTime;
            float nowTime = playTime + deltaTime;
            playTime += deltaTime;
            for (int i = 0; i < animationEvents.Length; i++ ) {
                var ae = animationEvents[i];
                if ( ae.time >= prevTime && ae.time < nowTime ) {
                    OnEvent(ae);
                }        
            }
        }

        /// <summary>
        /// Handles one frame event. An empty parameter or an edit-mode pause skips everything,
        /// including the callback and lastEventJson; otherwise the parsed type selects the action,
        /// then callbackEvent runs and lastEventJson is updated.
        /// </summary>
        public void OnEvent(AnimationEventClone ae)
        {
            if (string.IsNullOrEmpty(ae.stringParameter))
            {
                return;
            }

            // EdittreeでSTOPするとイベントが発行されてしまうため抑止
            if (MatchWork.instance.playeMode == MatchWork.PlayMode.Edit && JuegoSceneManager.instance.playMode == JuegoSceneManager.PlayMode.Pause)
            {
                return;
            }

            //json読み込み
            var json = new EventJson();
            json.Deserialize(ae.stringParameter);

            switch (json.eventType)
            {
            case EventJson.EventType.EffectFirst:
                ChallengeEffectManager.instance.SetEffectFirst(json);
                break;
            case EventJson.EventType.EffectSecond:
                // messageIds stays null unless TurnSummary exists and the current scene name
                // parses as an integer equal to firstKadaiScene of the current scenario focus; for
                // example, scene "12" with firstKadaiScene 12 passes the tutorial ids, while "12a"
                // or 13 passes null.
                List<int> messageIds = null;

                // シナリオ最初のケースイベントのケースIDとチュートリアルのケースIDが一致している場合は
                // EffectSecond生成時のチュートリアルのケースIDを与える（のでチュートリアルアルバムに格納される）
                if (TurnSummary.instance != null)
                {
                    var scenarioFocus = TurnSummary.instance.GetCurrentScenarioFocusSequence();
                    var firstKadaiSceneNo = scenarioFocus.firstKadaiScene;

                    int frameSceneNo = 0;
                    messageIds = null;
                    if (int.TryParse(JuegoSceneManager.instance.currentSceneName, out frameSceneNo) && frameSceneNo == firstKadaiSceneNo)
                    {
                        messageIds = tutorialMessageIds;
                    }
                }

                ChallengeEffectManager.instance.SetEffectSecond(messageIds);
                break;
            case EventJson.EventType.Sound:
                for (int i = 0, max = json.soundEvents.Count; i < max; ++i)
                {
                    PlaySound(json.soundEvents[i]);
                }
                break;
            case EventJson.EventType.GoalScore:
                if (MatchSceneManager.instance)
                {
                    MatchSceneManager.instance.ShowScore();
                }
                break;
            case EventJson.EventType.GoalIn:
                // サッカーの場合のみ使用。ゴール版にぶつかった時にイベントを発生して得点に関わる処理を行う。
                if (MatchSceneManager.instance)
                {
                    var pos = JuegoSceneManager.instance.GetBall().transform.position;
                    // The scoring side comes from the ball's x position when the event fires:
                    // positive x calls AddScoreAndShowGoal(false, true), zero or negative calls it
                    // with (true, false), and ShowGoal follows in both cases.
                    if (pos.x > 0f)
                    {
                        MatchSceneManager.instance.AddScoreAndShowGoal(false, true);
                    }
                    else
                    {
                        MatchSceneManager.instance.AddScoreAndShowGoal(true, false);
                    }
                    MatchSceneManager.instance.ShowGoal();
                }
                break;
            case EventJson.EventType.SpecialEffect:
                // The phase comes from the scene's current phase, not from the phase stored in the
                // event.
                MatchDef.MatchPhase phase = JuegoSceneManager.instance.currentScenePhase;
                SpecialEffect.Create(this.gameObject, phase, json);
                break;
            case EventJson.EventType.Trigger:
                // Without a handler, Trigger events are dropped; the default handler reacts only
                // to EffectLight00.
                if (callbackTrigger != null)
                {
                    callbackTrigger(json.triggerParam, json);
                }
                break;
            case EventJson.EventType.MessageTrigger:
                if (Menu.MenuNavi.instance != null)
                {
                }
                break;
            }

            if (callbackEvent != null)
            {
                callbackEvent(json.eventType, json);
            }

            lastEventJson = json;
        }

        /// <summary>
        /// A 2D SE plays seEvent through SoundProxy when it is set and falls back to seLabel
        /// through SoundManager; a 3D SE plays seLabel at the stored position. Every other type
        /// plays a BGM label with the overlay flag.
        /// </summary>
        private void PlaySound(SoundEvent soundEvent)
        {
            if (soundEvent.type == SoundEvent.Type.SE)
            {
                if (soundEvent.dimension == SoundEvent.Dimension.Dimension2D)
                {
                    if (soundEvent.seEvent != SoundLabel.SEEvent.None)
                    {
                        SoundProxy.instance.PlaySoundEffect(soundEvent.seEvent);
                    }
                    else
                    {
                        SoundManager.instance.PlaySe(soundEvent.seLabel);
                    }
                }
                else
                {
                    SoundManager.instance.PlaySe(soundEvent.seLabel, soundEvent.position);
                }
            }
            else
            {
                var label = soundEvent.bgmLabel;

                // BGM_0010 is swapped for BGM_0011 when the player's side is Away; every other
                // label and side plays as given.
                if (soundEvent.bgmLabel == SoundLabel.BGMLabel.BGM_0010 && MatchWork.instance.mySide == MatchDef.Side.Away)
                {
                    label = SoundLabel.BGMLabel.BGM_0011;
                }
                SoundManager.instance.PlayBgm(label, soundEvent.isOverlay);
            }
        }
    }
}
