/*
 * Fades one team deck's panel out and another in, driven from Update. Each phase advances a rate
 * by the clamped frame time and maps it linearly to alpha. When the fade-out ends, it sets a flag
 * that TryInvokeCallbacks handles on the next frame by calling FadeOutFinishedCallback and
 * starting the fade-in. FadeInFinishedCallback then runs the same way once the fade-in ends.
 */
using System;
using UnityEngine;

public class PlayerTeamDecksFadeOutIn : MonoBehaviour
{
    private const float animSpeed = 12f;
    /// <summary>
    /// Frame time is capped at 1/30 s, so at most 0.4 is added to the rate per frame. Rates of 0.4,
    /// 0.8 and then 1.2, clamped to 1, finish a fade in three frames at 30 fps or lower; at 60 fps
    /// it takes five.
    /// </summary>
    private const float DELTA_TIME_LIMIT = 1f / 30f;

    public Action FadeOutFinishedCallback {private get; set;}
    public Action FadeInFinishedCallback {private get; set;}

    private bool runAnimation = false;
    private bool invokeOutCallback = false;
    private bool invokeInCallback = false;

    private float animRate = 0f;
    private bool animateOut = true;
    private WidgetTeamDeck fadeOutDeck;
    private WidgetTeamDeck fadeInDeck;

    private void Update()
    {
        TryInvokeCallbacks();
        UpdateAlphaAnimation();
    }

    private void UpdateAlphaAnimation()
    {
        // Also waits while the current phase's deck is not loaded yet; a missing deck counts as
        // not loaded.
        if (!runAnimation || !IsDeckLoaded())
        {
            return;
        }

        float animationTime = Mathf.Min(Time.deltaTime, DELTA_TIME_LIMIT);
        animRate += animationTime * animSpeed;

        float rateValue = animRate;
        if(animRate >= 1.0f)
        {
            rateValue = 1.0f;
            // Reset to 0 so the next phase starts from zero.
            animRate = 0f;
            runAnimation = false;
        }

        WidgetTeamDeck runningDeck = animateOut ? fadeOutDeck : fadeInDeck;
        float alpha = animateOut ? LinearRateValue(1f, 0f, rateValue) : LinearRateValue(0f, 1f, rateValue);
        SetDeckAlpha(runningDeck, alpha);

        if(!runAnimation && animateOut)
        {
            animateOut = false;
            invokeOutCallback = true;
        }
        else if(!runAnimation && !animateOut)
        {
            animateOut = true;
            invokeInCallback = true;
        }
    }

    private bool IsDeckLoaded()
    {
        return animateOut ? 
            (fadeOutDeck != null ? fadeOutDeck.IsWidgetLoaded : false)
            :(fadeInDeck != null ? fadeInDeck.IsWidgetLoaded : false);
    }

    /// <summary>
    /// The same deck serves both phases: it fades out, the out callback runs, then it fades back
    /// in.
    /// </summary>
    public void FadeOutInTeamDeck(WidgetTeamDeck widgetTeamDeck)
    {
        FadeOutInTeamDecks(widgetTeamDeck, widgetTeamDeck);
    }

    public void FadeOutInTeamDecks(WidgetTeamDeck fadeOutDeck, WidgetTeamDeck fadeInDeck)
    {
        this.fadeOutDeck = fadeOutDeck;
        this.fadeInDeck = fadeInDeck;

        // The fade-in deck is activated now, but its alpha only changes when its phase runs.
        this.fadeInDeck.gameObject.SetActive(true);

        // 여기부터 Update에서 Animation이 시작됨
        // ここからUpdateでAnimationが始まる
        runAnimation = true;
        
    }

    public void SetDeckAlpha(WidgetTeamDeck widgetTeamDeck, float alpha)
    {
        widgetTeamDeck.gameObject.SetActive(true);
        widgetTeamDeck.SetDeckPanelAlpha(alpha);
    }

    private float LinearRateValue(float from, float to, float value)
    {
        return from + (to - from) * value;
    }

    private void TryInvokeCallbacks()
    {
        // The fade-in only starts once FadeOutFinishedCallback is set; while it is null, the out
        // flag stays pending. At most one callback is handled per frame, out first.
        if (invokeOutCallback && FadeOutFinishedCallback != null)
        {
            FadeOutFinishedCallback();
            invokeOutCallback = false;
            runAnimation = true;
        }
        else if (invokeInCallback && FadeInFinishedCallback != null)
        {
            FadeInFinishedCallback();
            invokeInCallback = false;
        }
    }
}
