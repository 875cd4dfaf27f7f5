/*
 * Drives three Java plugin animations through AndroidJavaObject, one for each
 * LoadingAnimation.AnimationType. The component's public methods only forward to a private static
 * implementation, whose three plugin objects are shared by all instances. Init creates them from
 * LoadingAnimation's constants, and a later Create replaces them. Show, Hide and SetScale call the
 * Java methods start, stop and setScale on the object chosen by type, and IsShowing returns the
 * Java isShowing result. Any call before Init reaches a null field and throws.
 */
using Torravan;
using UnityEngine;

public class NativeLoadingAnimation : GameBehaviour
{
    public static NativeLoadingAnimation Create(GameObject go)
    {
        var inst = go.AddComponent<NativeLoadingAnimation>();
        inst.Init();

        return inst;
    }

    private void Init()
    {
        NativeLoadingAnimationImplementation.Init();
    }

    public void Show(LoadingAnimation.AnimationType type)
    {
        NativeLoadingAnimationImplementation.Show(type);
    }

    public void Hide(LoadingAnimation.AnimationType type)
    {
        NativeLoadingAnimationImplementation.Hide(type);
    }

    public void SetScale(LoadingAnimation.AnimationType type, float scale)
    {
        NativeLoadingAnimationImplementation.SetScale(type, scale);
    }

    public bool IsShowing(LoadingAnimation.AnimationType type)
    {
        return NativeLoadingAnimationImplementation.IsShowing(type);
    }

    /// <summary>
    /// Pause and Resume have empty bodies, so LoadingAnimation's pause forwarding changes nothing
    /// here.
    /// </summary>
    public void Pause()
    {

    }

    public void Resume()
    {

    }

    private class NativeLoadingAnimationImplementation
    {
        private const string AnimationClassPrefix = "com.ea.fwcs2016.plugin.nativeloadinganimation";
        private const string BackgroundAnimationClass = "com.ea.fwcs2016.plugin.nativeloadinganimation.BackgroundAnimation";
        private const string SpinnerAnimationClass = "com.ea.fwcs2016.plugin.nativeloadinganimation.SpinnerAnimation";
        private const string SpriteAnimationClass = "com.ea.fwcs2016.plugin.nativeloadinganimation.SpriteAnimation";

        // Android Plugin
        private static AndroidJavaObject backgroundAnimation = null;
        private static AndroidJavaObject spinnerAnimation = null;
        private static AndroidJavaObject liftingAnimation = null;
        // Android Plugin

        public static void Init()
        {
            // AndroidJavaObject picks the Java constructor by argument types, so each call must
            // match a Java signature. Background and spinner use (String, float), for example
            // ("tiling", 10.0) and ("spinner", 1.0). The lifting sprite uses (String, int, int,
            // float), that is ("lifting_%02d", 23, 12, 0.065).
            backgroundAnimation = new AndroidJavaObject(BackgroundAnimationClass, LoadingAnimation.BackgroundFileName, LoadingAnimation.BackgroundDuration);
            spinnerAnimation = new AndroidJavaObject(SpinnerAnimationClass, LoadingAnimation.SpinnerFileName, LoadingAnimation.SpinnerDuration);
            liftingAnimation = new AndroidJavaObject(SpriteAnimationClass, LoadingAnimation.LiftingFileFormat, LoadingAnimation.LiftingFileCount,
                                                     LoadingAnimation.LiftingLoopStartIndex, LoadingAnimation.LiftingInterval);
        }

        public static void Show(LoadingAnimation.AnimationType type)
        {
            // A type with no case does nothing here, and the same holds in Hide and SetScale.
            switch (type)
            {
                case LoadingAnimation.AnimationType.Background:
                {
                    // No showing state is kept on the C# side, so whether an animation is running
                    // comes only from the Java isShowing call.
                    backgroundAnimation.Call("start");
                }
                break;
                case LoadingAnimation.AnimationType.Spinner:
                {
                    spinnerAnimation.Call("start");
                }
                break;
                case LoadingAnimation.AnimationType.Lifting:
                {
                    liftingAnimation.Call("start");
                }
                break;
            }
        }
        public static void Hide(LoadingAnimation.AnimationType type)
        {
            switch (type)
            {
                case LoadingAnimation.AnimationType.Background:
                {
                    backgroundAnimation.Call("stop");
                }
                break;
                case LoadingAnimation.AnimationType.Spinner:
                {
                    spinnerAnimation.Call("stop");
                }
                break;
                case LoadingAnimation.AnimationType.Lifting:
                {
                    liftingAnimation.Call("stop");
                }
                break;
            }
        }

        public static void SetScale(LoadingAnimation.AnimationType type, float scale)
        {
            switch (type)
            {
                case LoadingAnimation.AnimationType.Background:
                {
                    // scale is passed to setScale as a Java float.
                    backgroundAnimation.Call("setScale", scale);
                }
                break;
                case LoadingAnimation.AnimationType.Spinner:
                {
                    spinnerAnimation.Call("setScale", scale);
                }
                break;
                case LoadingAnimation.AnimationType.Lifting:
                {
                    liftingAnimation.Call("setScale", scale);
                }
                break;
            }
        }

        public static bool IsShowing(LoadingAnimation.AnimationType type)
        {
            switch (type)
            {
                case LoadingAnimation.AnimationType.Background:
                {
                    // Call<bool> expects the Java isShowing method to return a boolean. A type
                    // without a case reports false.
                    return backgroundAnimation.Call<bool>("isShowing");
                }
                case LoadingAnimation.AnimationType.Spinner:
                {
                    return spinnerAnimation.Call<bool>("isShowing");
                }
                case LoadingAnimation.AnimationType.Lifting:
                {
                    return liftingAnimation.Call<bool>("isShowing");
                }
                default:
                    return false;
            }
        }
    }
}
