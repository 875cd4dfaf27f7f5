/*
 * Picks one result transition state from the league and grade changes, sets the four before and
 * after icons, and plays that state. OnTriggerNavi and OnAnimationEnd then run the stored
 * callbacks.
 */
using UnityEngine;

/// <summary>
/// 場面転換（部活動競技終了時）
/// </summary>
public class MatchResultStatus : UIAnimationScript
{
    public Animator animCtrl;
    public UITexture IconBefore;
    public UITexture IconAfter;
    public UITexture DivisionBefore;
    public UITexture DivisionAfter;
    public GameObject tapButtonObj;
    
    private System.Action endCallback;
    private System.Action startNaviCallback;
    
    public void StartAnimation(System.Action endCallback, System.Action startNaviCallback, int gradeBefore, int gradeAfter, int leagueBefore, int leagueAfter)
    {
        this.endCallback = endCallback;
        this.startNaviCallback = startNaviCallback;

        IconBefore.mainTexture = WidgetGradeIcon.LoadClubGradeIconTexture(gradeBefore);
        IconAfter.mainTexture = WidgetGradeIcon.LoadClubGradeIconTexture(gradeAfter);
        DivisionBefore.mainTexture = WidgetGradeIcon.LoadLeagueDivisionIconTexture(leagueBefore);
        DivisionAfter.mainTexture = WidgetGradeIcon.LoadLeagueDivisionIconTexture(leagueAfter);

        string state = "Entry";

        // A league change takes priority over grade, so league 2 to 3 plays DivisionUp whatever
        // the grade. For grades a smaller number counts as up, so 5 to 3 plays
        // MatchResultStatus_Up. The initial Entry value is always replaced.
        if(leagueAfter > leagueBefore)
        {
            state = "MatchResultStatus_DivisionUp";
        }
        else if (leagueAfter < leagueBefore)
        {
            state = "MatchResultStatus_DivisionDown";
        }
        else if (gradeAfter < gradeBefore)
        {
            state = "MatchResultStatus_Up";
        }
        else if (gradeAfter > gradeBefore)
        {
            state = "MatchResultStatus_Down";
        }
        else
        {
            state = "MatchResultStatus_Stay";
        }

        // Layer -1 plays the first state with this name, from normalized time 0, so a repeat call
        // restarts it.
        animCtrl.Play(state, -1, 0);
    }

    /// <summary>
    /// アニメ終了時
    /// </summary>
    public void OnAnimationEnd()
    {
        // The callbacks are never cleared, so each call runs them again.
        if (endCallback != null)
        {
            endCallback();
        }
    }

    public override void OnAnimatorEnabled(Animator animator)
    {
    }

    public void OnTriggerNavi()
    {
        if(startNaviCallback != null)
        {
            startNaviCallback();
        }
    }
}
