/*
 * Pins an effect object to a player's hips bone plus a fixed offset. The position is set once at
 * creation and then every frame.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class EffectChildPlayer : MonoBehaviour
    {
        Animator            playerAnimator      = null;
        GameObject          effect              = null;
        Vector3             offset              = Vector3.zero;

        public static EffectChildPlayer Create(GameObject go, Animator playerAnimator, GameObject effect, Vector3 offset)
        {
            var inst = go.AddComponent<EffectChildPlayer>();
            inst.Init(playerAnimator, effect, offset);
            return inst;
        }

        void Init(Animator playerAnimator, GameObject effect, Vector3 offset)
        {
            this.playerAnimator = playerAnimator;
            this.effect         = effect;
            this.offset         = offset;
            UpdatePotision();
        }

        void UpdatePotision()
        {
            if (effect == null)
            {
                // Once the effect object is gone, the follower removes only itself; the animator
                // and its player are left untouched.
                Destroy(this);
                return;
            }

            var t = playerAnimator.GetBoneTransform(HumanBodyBones.Hips);
            effect.transform.position = t.position + offset;
        }

        void Update()
        {
            UpdatePotision();
        }
    }
}
