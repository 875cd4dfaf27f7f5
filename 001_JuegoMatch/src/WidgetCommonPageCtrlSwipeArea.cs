/*
 * Swipe area that forwards swipes and cancels detected by its NGUIDetectSwipe base to optional
 * delegates, and lets callers turn touch checking on or off through a flag reported from
 * CheckTouch. Start and move events are ignored.
 */
using UnityEngine;

// スワイプ判定エリア
public class WidgetCommonPageCtrlSwipeArea : NGUIDetectSwipe
{
    public delegate void CallbackCancel();
    public delegate void CallbackSwipe( Direction dir ,Vector3 delta );

    public CallbackSwipe callbackSwipe = null;
    public CallbackCancel callbackCancel = null;

    /// <summary>
    /// Starts true; the base class reads it through CheckTouch.
    /// </summary>
    private bool bCheckTouch = true;

    public bool GetCheckTouch()
    {
        return bCheckTouch;
    }

    public void SetCheckTouch(bool sw)
    {
        bCheckTouch = sw;
    }

    protected override bool CheckTouch ()
    {
        return bCheckTouch;
    }

    protected override void OnStartSwipe ()
    {
    }

    protected override void OnCancelSwipe ()
    {
        if ( callbackCancel != null ) {
            callbackCancel ();
        }
    }

    protected override void OnSwipe ( Direction dir ,Vector3 delta )
    {
        if ( callbackSwipe != null ) {
            callbackSwipe (dir,delta);
        }
    }

    protected override void OnMove (Vector3 delta)
    {
    }
}
