/*
 * Empty component whose Start, Update and OnEvent methods do nothing.
 */
using UnityEngine;

namespace JuegoMatch
{
    public class FrameEvent : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
        }

        void OnEvent(AnimationEvent ae)
        {
        }
    }
}
