/*
 * Turns the start of a swipe into a tap callback. The stored action, if any, runs from the
 * swipe-start hook.
 */
using UnityEngine;

/// <summary>
/// タップを検出してコールバックを呼ぶ
/// </summary>
public class InvisibleTapDetect : NGUIDetectSwipe {

	private System.Action	tapAction;

	public override void Start ()
	{
		base.Start();
		// A negative threshold is marked as disabled.
		this.dragThreshold = -1f;		// 無効
	}

	protected override void OnStartSwipe ()
	{
		if( this.tapAction != null )
		{
			this.tapAction();
		}
	}

	public void SetTapCallback(System.Action tapAction)
	{
		this.tapAction = tapAction;
	}
}
