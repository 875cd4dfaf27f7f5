/*
 * Passes swipe and cancel events from NGUIDetectSwipe to optional delegates, with a flag reported
 * to the base through CheckTouch.
 */
using UnityEngine;

public class ChallengeCategorySelectSwipeArea : NGUIDetectSwipe
{
	public delegate	void CallbackSwipe(Direction dir, Vector3 delta);
	public CallbackSwipe	callbackSwipe;

	public delegate	void CallbackCancel();
	public CallbackCancel	callbackCancel;

	/// <summary>
	/// Starts true; SetCheckTouch changes what CheckTouch returns to the base class.
	/// </summary>
	private bool bCheckTouch = true;

	//-----------------------------
	public bool GetCheckTouch() { return bCheckTouch; }
	public void SetCheckTouch(bool sw) { bCheckTouch = sw; }

	protected override	bool	CheckTouch()
	{
		return bCheckTouch;
	}

	protected override void OnStartSwipe()
	{
	}

	protected override void OnCancelSwipe()
	{
		if(callbackCancel != null) callbackCancel();
	}

	protected override void OnSwipe(Direction dir, Vector3 delta)
	{
		// An unset delegate is skipped, so the event is dropped.
		if(callbackSwipe != null) callbackSwipe(dir, delta);
	}

	protected override void OnMove(Vector3 delta)
	{
	}
}
