/*
 * Restarts every particle system under an object. If the object's own Animator has a controller,
 * it also plays from the start the first clip whose name contains "anim_".
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class EffectHelper
    {
        public static void StartParticle(GameObject go)
        {
            ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                particle.Play();
            }
            Animator animator = go.GetComponent<Animator>();
            if (animator != null && animator.runtimeAnimatorController != null)
            {
                RuntimeAnimatorController controller = animator.runtimeAnimatorController;
                foreach (AnimationClip clip in controller.animationClips)
                {
                    // Only the first matching clip in the controller's list is played; without a
                    // match the animator's state is left as it was.
                    if (clip.name.IndexOf("anim_") >= 0)
                    {
                        animator.Play(clip.name, -1, 0.0f);
                        animator.Update(0.001f); // これをしないと元の姿勢のポリゴンが見えてしまう
                        break;
                    }
                }
            }
        }
    }
}
