/*
 * Treats a tag as present when its normalized touch time, or its hold time, is above
 * Mathf.Epsilon, so zero or negative values count as absent.
 */
using UnityEngine;

public static class AnimationDataExtensions
{


    public static bool HasBallTouchTag(this AnimationData animationData)
    {
        return animationData.BallTouchTag.NormalizedTouchTime > Mathf.Epsilon;
    }


    public static bool HasHoldBallTag(this AnimationData animationData)
    {
        return animationData.HoldBallTag.Time > Mathf.Epsilon;
    }

}
