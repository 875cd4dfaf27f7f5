/*
 * Attaches a challenge effect to the summary ball and keeps its playback in step with the scene.
 * StartEffect reacts only to dribble, pass and shoot challenge items. For those it finishes any
 * effect it made before, then builds the player-side achievement effect for the item's action and
 * rarity. It attaches that effect to the given ball object and scales all of its animators,
 * particles and trails to the global playback speed.
 */
using UnityEngine;
using JuegoMatch;
using FOX3api;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class BallEffect : MonoBehaviour
    {
        /// <summary>
        /// Most recent effect created by StartEffect. HideEffect calls Finish on it but keeps the
        /// reference, so another HideEffect calls Finish on it again.
        /// </summary>
        private global::JuegoMatch.BallEffect m_BallEffect;

        public static BallEffect Create(GameObject go)
        {
            var ctrl = go.AddComponent<BallEffect>();
            ctrl.Init();
            return ctrl;
        }

        void Init()
        { }

        public void StartEffect(Transform ball, ConfigKadaiItem kadai)
        {
            // Any other trigger action leaves the current effect running and creates nothing.
            if (kadai.triggerAction == ConfigPlayerPrimaryParameter.DRIBBLE ||
                kadai.triggerAction == ConfigPlayerPrimaryParameter.PASS ||
                kadai.triggerAction == ConfigPlayerPrimaryParameter.SHOOT)
            {
                // The old effect is finished first, so only one effect made here is on the ball at
                // a time.
                HideEffect();

                string effectPath = ChallengeEffect.GetEffectPath(
                    MatchDef.TeamSide.Player, ChallengeEffect.PlayerEffectType.Achievement,
                    kadai.triggerAction, kadai.rarity, true, true);
                m_BallEffect = global::JuegoMatch.BallEffect.Create(ball.gameObject, effectPath);

                ChangePlaybackSpeed(m_BallEffect.gameObject);
            }
        }

        private void ChangePlaybackSpeed(GameObject go)
        {
            // Speed is read once, when the effect is created. A later change to speedPlayback does
            // not reach an effect that is already running.
            var speed = JuegoSceneManager.instance.speedPlayback;
            ChangePlaybackSpeed(go, speed);
        }

        private static void ChangePlaybackSpeed(GameObject go, float speed)
        {
            // Passing true also collects components on inactive children, so parts that switch on
            // later still get the speed.
            var animators = go.GetComponentsInChildren<Animator>(true);
            for (int i = 0; i < animators.Length; i++)
            {
                animators[i].speed = speed;
            }

            var particleSystems = go.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].playbackSpeed = speed;
            }

            var trailRenderers = go.GetComponentsInChildren<TrailRenderer>(true);
            for (int i = 0; i < trailRenderers.Length; i++)
            {
                // Trail lifetime is divided instead of multiplied. At speed 2, a 0.5 s trail
                // becomes 0.25 s, so the trail stays as long on screen as at speed 1.
                trailRenderers[i].time = trailRenderers[i].time / speed;
            }
        }

        public void HideEffect()
        {
            if (m_BallEffect != null)
            {
                m_BallEffect.Finish(false);
            }
        }
    }
} // namespace JuegoMatch.MatchSummary
