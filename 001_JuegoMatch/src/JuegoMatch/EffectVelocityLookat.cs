/*
 * Each frame, turns the object to face away from its movement since the last frame, so its forward
 * axis points back along its path. When it hasn't moved, the rotation is kept.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class EffectVelocityLookat : MonoBehaviour
    {
        Vector3 prevPosition;

        void Start()
        {
            prevPosition = transform.position;
        }

        void Update()
        {
            var dir = transform.position - prevPosition;
            if (dir.magnitude > 0.0f)
            {
                var pos = transform.position - dir.normalized;
                transform.LookAt(pos);
            }
            prevPosition = transform.position;
        }


    }
}
