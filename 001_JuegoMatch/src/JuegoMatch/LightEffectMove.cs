/*
 * Keeps the object one unit from the player toward the game camera, refreshed at creation and
 * every frame. It needs JuegoCameraManager.instance to exist, since the camera is read on every
 * update; with no player transform the object stays put.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class LightEffectMove : MonoBehaviour
    {
        Transform playerTrans;

        public static LightEffectMove Create(GameObject go, Transform playerTrans)
        {
            var inst = go.AddComponent<LightEffectMove>();
            inst.Init(playerTrans);
            return inst;
        }

        void Init(Transform playerTrans)
        {
            this.playerTrans    = playerTrans;

            UpdatePosition();
        }

        void Update()
        {
            UpdatePosition();
        }

        void UpdatePosition()
        {
            Camera camera = JuegoCameraManager.instance.GetCamera();

            if (playerTrans != null)
            {
                Vector3 dir = camera.gameObject.transform.position - playerTrans.position;
                dir.Normalize();
                gameObject.transform.position = playerTrans.position + dir;
            }
        }
    }
}
