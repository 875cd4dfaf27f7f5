/*
 * Forwards enable, disable and animation start/end events to a receiver script, passing along the
 * Animator found on the same GameObject. Every handler first checks that Receiver is set and an
 * Animator exists. If either is missing, it logs a warning and does nothing else. OnAnimationStart
 * and OnAnimationEnd take no parameters and nothing in the class calls them, so they run only when
 * invoked by name, for example from animation events on this object's clips.
 */
using UnityEngine;
using Torravan;

// Use delegation to listen to animation events
public class UIAnimationTrigger : MonoBehaviour
{
    public UIAnimationScript Receiver;

    // Assumes both scripts are on the same game object
    void OnEnable()
    {
        if (Receiver == null)
        {
            DebugUtils.LogWarning("animation script is null");
            return;
        }

        // The Animator is looked up on every call rather than cached, so it reflects the object's
        // current components.
        Animator animator = gameObject.GetComponent<Animator>();
        if (animator == null)
        {
            DebugUtils.LogWarning("animator script is null");
            return;
        }

        Receiver.OnAnimatorEnabled(animator);
    }

    void OnDisable()
    {
        if (Receiver == null)
        {
            DebugUtils.LogWarning("animation script is null");
            return;
        }

        Animator animator = gameObject.GetComponent<Animator>();
        if (animator == null)
        {
            DebugUtils.LogWarning("animator script is null");
            return;
        }

        Receiver.OnAnimatorDisabled(animator);
    }

    void OnAnimationStart()
    {
        if (Receiver == null)
        {
            DebugUtils.LogWarning("animation script is null");
            return;
        }

        Animator animator = gameObject.GetComponent<Animator>();
        if (animator == null)
        {
            DebugUtils.LogWarning("animator script is null");
            return;
        }

        Receiver.OnAnimationStart(animator);
    }

    void OnAnimationEnd()
    {
        if (Receiver == null)
        {
            DebugUtils.LogWarning("animation script is null");
            return;
        }

        Animator animator = gameObject.GetComponent<Animator>();
        if (animator == null)
        {
            DebugUtils.LogWarning("animator script is null");
            return;
        }

        Receiver.OnAnimationEnd(animator);
    }
}
