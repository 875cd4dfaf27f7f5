/*
 * Runs a short timed ramp of a 0-to-1 light factor and pushes each new value to the stadium's
 * color intensity and to one frame-event light. SetFadeOut starts a ramp up to 1 and SetFadeIn
 * starts a ramp down to 0. Update advances whichever ramp is active until it reaches its end, then
 * parks in End. Nothing moves until StadiumManager reports it is initialised.
 */
using UnityEngine;

namespace JuegoMatch
{
    public class LightManager : Torravan.SingletonMono<LightManager>
    {
        public enum Step
        {
            FadeOut,
            FadeIn,
            End,
        }

        float time;
        float fxLerp;
        /// <summary>
        /// End means idle: Update applies nothing, so the lights keep the last value pushed to
        /// them.
        /// </summary>
        Step step = Step.End;
        /// <summary>
        /// Ramp length in seconds of scaled time; with 0.2 the factor covers its whole range in 0.2
        /// s.
        /// </summary>
        float fadeTime = 0.2f;

        public static LightManager Create(GameObject go)
        {
            var instance = go.AddComponent<LightManager>();
            instance.Init();
            return instance;
        }

        void Init()
        {
            fxLerp = 0f;
        }

        void Update()
        {
            if (!StadiumManager.instance.isInit)
            {
                return;
            }

            switch (step)
            {
                case Step.FadeIn:
                    time += Time.deltaTime;
                    // The downward ramp restarts from 1, not from the current value; for example,
                    // 0.1 s in gives 1 - 0.1/0.2 = 0.5.
                    fxLerp = 1f - (time / fadeTime);
                    fxLerp = Mathf.Clamp01(fxLerp);

                    if (fxLerp <= 0f)
                    {
                        step = Step.End;
                    }
                    // The value is applied even on the frame that reaches the end, so the lights
                    // land exactly on 0 or 1.
                    StadiumManager.instance.ApplyColorIntensity(fxLerp);
                    FrameEventManager.instance.effectLight00.SetIntensity(fxLerp);
                    break;

                case Step.FadeOut:
                    time += Time.deltaTime;
                    fxLerp = (time / fadeTime);
                    fxLerp = Mathf.Clamp01(fxLerp);

                    if (fxLerp >= 1f)
                    {
                        step = Step.End;
                    }
                    StadiumManager.instance.ApplyColorIntensity(fxLerp);
                    FrameEventManager.instance.effectLight00.SetIntensity(fxLerp);
                    break;
            }
        }

        public void SetFadeIn()
        {
            // When the factor is already 0 there is nothing to ramp, so the request only stops any
            // ramp in progress.
            if (fxLerp <= 0f)
            {
                step = Step.End;
            }
            else
            {
                time = 0f;
                step = Step.FadeIn;
            }
        }

        public void SetFadeOut()
        {
            // When the factor is already 1 the request only stops any ramp in progress; otherwise
            // the ramp restarts from 0.
            if (fxLerp >= 1f)
            {
                step = Step.End;
            }
            else
            {
                time = 0f;
                step = Step.FadeOut;
            }
        }
    }
}
