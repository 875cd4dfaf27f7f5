/*
 * Starts a short-lived effect on the ball, and for some types also looks up the event's first
 * player, with the choice made by effect type at creation. The type defaults to KickImpact and can
 * be forced by the game config. Every type starts the ball effect, which is parented to the ball
 * and destroyed after effectLifeTime seconds. If the event's player can't be found, the event
 * details are written to the warning log.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class SpecialEffect : PlayerEffectBase
    {
        public enum EffectType
        {
            KickImpact              = 0,
            DribbleDash             = 1,
            BallTrail               = 2,
        }

        private enum Step
        {
            Init                    = 0,
            End                     = 1,
        }

        private Step            step                            = Step.Init;
        private EffectType      effectType                      = EffectType.KickImpact;
        private EventJson       eventJson                       = null;

        /// <summary>
        /// Seconds before the ball effect is destroyed.
        /// </summary>
        private float           effectLifeTime                  = 2f;


        public SpecialEffect() { }

        /// <summary>
        /// Adds the component and runs Init at once, so the effect starts on creation; the player
        /// lookup takes its phase from the event rather than from this argument.
        /// </summary>
        public static SpecialEffect Create(GameObject go, MatchDef.MatchPhase phase, EventJson eventJson)
        {
            SpecialEffect inst = go.AddComponent<SpecialEffect>();
            inst.Init(eventJson);
            return inst;
        }

        private void Init(EventJson eventJson)
        {
            this.eventJson = eventJson;

            var matchConfig = GameConfig.juegoMatchConfig;
            if (matchConfig.isOverwriteSpecialEffect)
            {
                // The config integer is cast directly: 0 KickImpact, 1 DribbleDash, 2 BallTrail.
                // Any other value matches no case and starts nothing.
                effectType = (EffectType)matchConfig.specialEffectType;
            }

            switch (effectType)
            {
                case EffectType.KickImpact:
                    {
                        StartBallEffect();
                        break;
                    }
                case EffectType.DribbleDash:
                    {
                        StartBallEffect();
                        StartPlayerEffect();
                        break;
                    }
                case EffectType.BallTrail:
                    {
                        StartBallEffect();
                        StartPlayerEffect();
                        break;
                    }
            }
        }

        private void StartBallEffect()
        {
            // ボール
            GameObject chaEffectPrefab = null;
            GameObject chaEffect = GameObjectHelper.Instantiate(chaEffectPrefab);

            Transform ballTrans = JuegoSceneManager.instance.GetBall();

            // Parenting with zero local position and rotation makes the effect follow the ball
            // exactly until it is destroyed.
            chaEffect.transform.SetParent(ballTrans);
            chaEffect.transform.localPosition   = Vector3.zero;
            chaEffect.transform.localRotation   = Quaternion.identity;
            Destroy(chaEffect, effectLifeTime);
        }

        private void StartPlayerEffect()
        {
            MatchDef.MatchPhase phase = eventJson.phase;
            // Uses the hips of the first id in the event's player list, in the event's phase.
            Transform trans = JuegoSceneManager.instance.GetPlayerTransform(phase, eventJson.juegoPlayerId[0], HumanBodyBones.Hips);

            if (trans == null)
            {
                DispErrorDialog(eventJson);
                return;
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Builds a multi-line report of the serialized event, the scene name and key event fields,
        /// and sends it as a warning tagged SEND_NEVER.
        /// </summary>
        void DispErrorDialog(EventJson ej)
        {
            string sceneName = JuegoSceneManager.instance.currentSceneName;
            string log = "error event json : " + ej.Serialize() + "\n";
            log += "sceneName : " + sceneName + "\n";
            log += "eventType : " + ej.eventType + "\n";
            log += "phase : " + ej.phase + "\n";
            log += "juegoPlayerId : " + ej.juegoPlayerId + "\n";
            DebugUtils.LogWarning(log, DebugUtils.Hockey.SEND_NEVER);
        }
    }
}
