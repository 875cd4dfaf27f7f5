/*
 * Exposes loading animations as a singleton component by forwarding every call to a
 * NativeLoadingAnimation that Init adds to the same GameObject. Create must run first, or
 * m_LoadingAnimation is null. The public constants are the resource names and timings handed to
 * the native plugin, and application pause and resume are forwarded as well.
 */
using Torravan;
using UnityEngine;

public class LoadingAnimation : SingletonMono<LoadingAnimation>
{
    public enum AnimationType
    {
        Background,
        Spinner,
        Lifting,
    }

    // リソース名
    public const string BackgroundFileName = "tiling";
    public const float BackgroundDuration = 10.0f;

    public const string SpinnerFileName = "spinner";
    public const float SpinnerDuration = 1.0f;

    public const string LiftingFileFormat = "lifting_%02d";
    public const int LiftingFileCount = 23;
    public const int LiftingLoopStartIndex = 12;
    public const float LiftingInterval = 0.065f;

    NativeLoadingAnimation m_LoadingAnimation;

    public static LoadingAnimation Create(GameObject go)
    {
        var inst = go.AddComponent<LoadingAnimation>();
        inst.Init();

        return inst;
    }

    private void Init()
    {
        m_LoadingAnimation = NativeLoadingAnimation.Create(this.gameObject);
    }

    public void Show(AnimationType type)
    {
        m_LoadingAnimation.Show(type);
    }

    public void Hide(AnimationType type)
    {
        m_LoadingAnimation.Hide(type);
    }

    public void SetScale(AnimationType type, float scale)
    {
        m_LoadingAnimation.SetScale(type, scale);
    }

    public bool IsShowing(AnimationType type)
    {
        return m_LoadingAnimation.IsShowing(type);
    }

    /// <summary>
    /// Unity passes true when the application is paused and false when it resumes.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            m_LoadingAnimation.Pause();
        }
        else
        {
            m_LoadingAnimation.Resume();
        }
    }
}
