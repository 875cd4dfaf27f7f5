/*
 * Counts the number shown on a UILabel from a start value to an end value, one frame at a time.
 * Callers choose either a total duration or a fixed rate. Both paths reduce to a signed per-second
 * step, which Update adds each frame scaled by Time.deltaTime. When the value reaches or passes
 * the target, it snaps to the target and fires the finish callback. The label is rewritten only
 * when the floored value changes, and ValueChanged receives each new floored value. Create reuses
 * a component already on the object before adding a new one.
 */
using UnityEngine;
using System;
using Torravan;

[RequireComponent(typeof (UILabel))]
[DisallowMultipleComponent]
public class NumberChangingAnimation : MonoBehaviour
{
	private enum AnimationType
	{
		Duration,
		PerSeconds
	}
	
	private enum Step
	{
		Init,
		Update,
		Finish
	}

	[SerializeField]
	private AnimationType m_AnimationType;
	[SerializeField]
	private int m_FromValue;
	[SerializeField]
	private int m_ToValue;

	[SerializeField]
	private float m_AnimationValue = 1.0f;

	public bool UseThousands = true;
	public bool UsePlusMarkPrefix;
	public string Suffix;

	private float m_CurrentValue;
	private float m_StepPerSeconds;
	private int m_FinishValue;

	public delegate void CallbackFunction(float value);
	public CallbackFunction ValueChanged;

	private Action m_OnFinishedCallback;

	private UILabel m_Label;
	private float m_CachedTextValue;
	
	private Step m_Step;

	/// <summary>
	/// Returns the existing component if the object already has one, so repeated calls restart the
	/// same counter instead of stacking several that all write one label.
	/// </summary>
	public static NumberChangingAnimation Create(GameObject go)
	{
		var result = go.GetComponent<NumberChangingAnimation>();
		if (result == null)
			result = go.AddComponent<NumberChangingAnimation>();
		return result;
	}

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		m_Label = GetComponent<UILabel>();
	}

	/// <summary>
	/// The step covers the whole range in the given time: 0.5 s from 0 to 100 gives 200 per second,
	/// about 3.3 per frame at 60 fps.
	/// </summary>
	public void RunAnimationWithDuration(float duration, int from, int to, Action callback = null)
	{
		m_AnimationType = AnimationType.Duration;

		// Equal ends give a zero step without dividing, so a zero duration with equal ends never
		// becomes 0/0.
		var stepPerSeconds = from == to ? 0f : (to-from)/duration;
		RunAnimation(stepPerSeconds, from, to, callback);
	}
	
	public void RunAnimationWithPerSeconds(float stepPerSeconds, int from, int to, Action callback = null)
	{
		m_AnimationType = AnimationType.PerSeconds;

		// The rate is taken as a magnitude and given its sign here from the direction, so 50 from
		// 100 to 0 becomes -50.
		var step = from <= to ? stepPerSeconds : -stepPerSeconds;
		RunAnimation(step, from, to, callback);
	}
	
	private void RunAnimation(float step, int from, int to, Action callback = null)
	{
		m_StepPerSeconds   = step;
		m_CurrentValue     = from;
		m_FinishValue      = to;
		m_OnFinishedCallback = callback;
		m_CachedTextValue  = 0f;
		m_Step = Step.Update;
		// Forced, because the cache was just set to 0 and a start value of 0 would otherwise never
		// be drawn.
		ModifyText(true);
	}

	/// <summary>
	/// Snaps to the exact target, because the last frame's step usually overshoots it. The text is
	/// not forced, so nothing is rewritten if the floor already equals the target.
	/// </summary>
	private void StopAnimation()
	{
		m_CurrentValue = m_FinishValue;
		ModifyText();
		m_Step = Step.Finish;

		if (m_OnFinishedCallback != null)
			m_OnFinishedCallback();
	}
	

	/// <summary>
	/// Unity message run when the component is reset. It returns to the idle Init state and shows
	/// 0.
	/// </summary>
	private void Reset()
	{
		m_CurrentValue = 0f;
		m_CachedTextValue = 0f;
		m_StepPerSeconds  = 0f;
		m_FinishValue = 0;
		m_OnFinishedCallback = null;
		m_Step = Step.Init;
		ModifyText(true);
	}

	/// <summary>
	/// Only the Update state does work, so a counter that is idle or finished costs nothing per
	/// frame.
	/// </summary>
	private void Update()
	{
		switch (m_Step)
		{
		case Step.Init:
			break;

		case Step.Update:
			UpdateNumber();
			break;

		case Step.Finish:
			break;

		default:
			break;
		}
	}

	private void UpdateNumber()
	{
		m_CurrentValue += m_StepPerSeconds*Time.deltaTime;
		ModifyText();
		// A zero step counts as rising, so a run with equal ends finishes on its first frame.
		if (	(0f <= m_StepPerSeconds && m_FinishValue <= m_CurrentValue) ||
				(m_StepPerSeconds < 0f  && m_CurrentValue <= m_FinishValue))
		{
			StopAnimation();
		}
	}

	private void ModifyText(bool isForce = false)
	{
		var floatValue = Mathf.Floor(m_CurrentValue);
		if (isForce || floatValue != m_CachedTextValue)
		{
			if (m_Label != null)
			{
				// Zero and positive values get "+" when the prefix is enabled.
				var prefix = UsePlusMarkPrefix && 0f <= floatValue ? "+" : string.Empty;
				var value  = UseThousands ? floatValue.ToThousandsString() : floatValue.ToString();
				var suffix = Suffix != null ? Suffix : string.Empty;
				m_Label.text = prefix + value + suffix;
			}
			m_CachedTextValue = floatValue;
			if (ValueChanged != null)
				ValueChanged((float) floatValue);
		}
	}

	/// <summary>
	/// Replaces the finish callback, then jumps straight to the finish value. Before any run, that
	/// value is the default 0.
	/// </summary>
	public void SkipAnimation(Action callback = null)
	{
		m_OnFinishedCallback = callback;
		StopAnimation();
	}
}
