/*
 * Turns NGUIDetectSwipe gestures into one-page moves on a CarouselControl, whose UpdateWidget sets
 * carousel, moveDelegate and dragThreshold here. On a gesture's first horizontal movement it fires
 * beginCallback once. A vertical swipe with sideways movement counts as left or right by the sign
 * of delta.x. A move is passed on only when another page exists in that direction, and a sound
 * plays with it.
 */
using UnityEngine;
using Torravan;

public class CarouselSwipe : NGUIDetectSwipe
{
    public CarouselControl carousel;
    
    public EventDelegate.Callback beginCallback;
    public EventDelegate.Callback endCallback;

    public CarouselControl.MoveCallbackDelegate moveDelegate;
    private bool         beganSwipe;

    /// <summary>
    /// Static, so the flag is shared by every carousel; ResetSwipping clears it from outside.
    /// </summary>
    private static bool isSwiping = false;

    public static bool IsSwiping
    {
        get { return isSwiping; }
    }

    public static void ResetSwipping()
    {
        isSwiping = false;
    }

    // Use this for initialization
    public override void Start ()
    {
        base.Start ();
        checkDirection = CheckDirection.Both;
    }
    
    protected override void OnSwipe(Direction dir, Vector3 delta) 
    {
        isSwiping = true;

        // beganSwipe is set in OnStartSwipe and cleared here, so the callback fires at most once
        // per gesture.
        if (beganSwipe && Mathf.Abs(delta.x) > 0 && beginCallback != null) //swipe test only if there is a horizontal input
        {
            beginCallback ();
      
            beganSwipe = false;
        }

        switch (dir)
        {
            case Direction.Up:
            case Direction.Down:
                if (delta.x > 0)
                {
                    dir = Direction.Right;
                }
                else if (delta.x < 0)
                {
                    dir = Direction.Left;
                }
                break;
        }

        if (moveDelegate != null)
        {
            if (dir == Direction.Left || dir == Direction.Right)
            {
                bool toLeft = (dir == Direction.Left);
                int pageCount = carousel.GetPages ().Count;

                // Checks bounds by page count only; the swipe limit is enforced in MoveAllPages.
                if ((toLeft && carousel.GetCurrentPageIndex () < pageCount - 1) || (!toLeft && carousel.GetCurrentPageIndex () > 0))
                {
                    moveDelegate (toLeft);
                    SingletonMono<SoundProxy>.instance.PlaySoundEffect (SoundLabel.SEEvent.Swipe);
                }
            }
        }
    }

    protected override void OnStartSwipe()
    {
        beganSwipe = true;
    }

    protected override void OnCancelSwipe ()
    {
        isSwiping = false;
        beganSwipe = false;
        
        if (endCallback != null) 
        {
            endCallback ();
        }
    }

    protected override void OnMove(Vector3 delta)
    {
        if (Mathf.Abs(delta.x) < dragThreshold)
        {
            isSwiping = false;
        }
    }

}
