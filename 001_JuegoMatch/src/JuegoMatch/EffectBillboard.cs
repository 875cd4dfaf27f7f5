/*
 * Turns the object to face the game camera each frame, falling back to targetCamera and then the
 * world origin. With onlyRotationY the target is levelled to the object's own height, so it turns
 * only around the vertical axis.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class EffectBillboard : MonoBehaviour
    {
        public bool onlyRotationY = false;

        public Transform targetCamera = null;

        void Update()
        {
            Vector3 cameraPos = Vector3.zero;
            if (JuegoCameraManager.instance != null)
            {
                // カメラから取れる場合はカメラの値を優先
                cameraPos = JuegoCameraManager.instance.GetCamera().gameObject.transform.position;
            }
            else if (targetCamera)
            {
                cameraPos = targetCamera.position;
            }

            if (onlyRotationY)
            {
                cameraPos.y = transform.position.y;
            }
            transform.LookAt(cameraPos);
        }
    }
}
