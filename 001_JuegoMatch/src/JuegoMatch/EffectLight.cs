/*
 * Places a group of child lights on the ground 3 units beyond the player as seen from the camera,
 * aimed at the player's ground point. It can also blend their intensity toward the stadium's FX
 * level. Create records each light's starting intensity, which SetIntensity uses as the blend
 * start.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class EffectLight : MonoBehaviour
    {
        public Transform targetCamera = null;
        public Transform targetPlayer = null;

        Light[] lights = null;
        /// <summary>
        /// Intensity of each light at Init, index-aligned with lights.
        /// </summary>
        float[] initIntensity = null;


        public static EffectLight Create(GameObject go)
        {
            var inst = go.AddComponent<EffectLight>();
            inst.Init();
            return inst;
        }

        void Init()
        {
            lights = gameObject.GetComponentsInChildren<Light>();
            if (lights != null)
            {
                initIntensity = new float[lights.Length];
                for (int i = 0; i < lights.Length; i++)
                {
                    initIntensity[i] = lights[i].intensity;
                }
            }
        }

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
            if (targetPlayer != null)
            {
                // Levelled camera-to-player direction; e.g. camera (0,5,-10) and player (0,0,0)
                // give (0,0,1), placing the lights at (0,0,3).
                Vector3 dir = targetPlayer.position - cameraPos;
                dir.y = 0;
                dir.Normalize();
                Vector3 newPos = targetPlayer.position + dir * 3.0f;
                newPos.y = 0;
                transform.position = newPos;
                Vector3 target = targetPlayer.position;
                target.y = 0;
                transform.LookAt(target);
            }
        }

        /// <summary>
        /// fxLerp 0 restores each initial intensity and 1 uses the stadium FX intensity; e.g.
        /// initial 2, FX 4 and fxLerp 0.5 give 3. Mathf.Lerp clamps fxLerp to 0–1. Nothing changes
        /// without lighting data.
        /// </summary>
        public void SetIntensity(float fxLerp)
        {
            if (this.lights == null)
            {
                return;
            }
            var stadiumLightingData = StadiumManager.instance.GetStadiumLightingData();
            if (stadiumLightingData == null)
            {
                return;
            }

            for (int i = 0; i < lights.Length; i++)
            {
                var light = lights[i];
                float intensity = Mathf.Lerp(initIntensity[i], stadiumLightingData.FXLightIntensity, fxLerp);
                light.intensity = intensity;
            }
        }
    }
}
