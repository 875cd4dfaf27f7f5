/*
 * Plays RootUnLock from the start and stores a callback that OnUnlockStart invokes.
 */
using UnityEngine;

/// <summary>
/// チャレンジ：スペシャル報酬開放アニメーション
/// </summary>
public class UIAnimChallengeSpecialUnlock : MonoBehaviour
{
    public Animator animationController; // アニメーションコントローラー

    private System.Action onUnlockStart;

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnUnlockStart()
    {
        // Not cleared, so each call invokes it again.
        if (onUnlockStart != null)
        {
            onUnlockStart();
        }
    }

    public void Play(System.Action onUnlockStartAction)
    {
        // Without a controller nothing plays and the callback is not stored.
        if (animationController != null)
        {
            onUnlockStart = onUnlockStartAction;
            animationController.Play("RootUnLock", 0, 0);
        }
    }
}
