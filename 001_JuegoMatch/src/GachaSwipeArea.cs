/*
 * Turns NGUIDetectSwipe events into optional delegate calls: a finished swipe goes to
 * callbackSwipe with its direction and delta, and a cancel goes to callbackCancel. Swipe detection
 * can be switched off through the bCheckTouch flag.
 */
using UnityEngine;

public class GachaSwipeArea : NGUIDetectSwipe
{
	// コールバック各種.
	public delegate void CallbackSwipe( NGUIDetectSwipe.Direction dir, Vector3 delta );
	public CallbackSwipe	callbackSwipe;

	public delegate void CallbackCancel();
	public CallbackCancel	callbackCancel;

	/// <summary>
	/// CheckTouch returns this flag, so SetCheckTouch(false) keeps the base class from starting a
	/// swipe.
	/// </summary>
	bool	bCheckTouch = true;

	public bool GetCheckTouch()
	{
		return bCheckTouch;
	}

	public void SetCheckTouch( bool sw )
	{
		bCheckTouch = sw;
	}


	// スワイプ開始用.
	protected override bool CheckTouch ()
	{
		return bCheckTouch;
	}

	// スワイプする予定期まってるタッチが最初にスワイプした場所に到着した
	protected override void OnStartSwipe ()
	{
	}

	// スワイプしない方がいい?
	protected override void OnCancelSwipe ()
	{
		if( callbackCancel != null )
		{
			callbackCancel();
		}
	}

	// スワイプをっ!!!!!
	protected override void OnSwipe (Direction dir, Vector3 delta)
	{
		// The delegates are optional; a swipe or cancel with no callback assigned is simply
		// ignored.
		if( callbackSwipe != null )
		{
			callbackSwipe( dir, delta );
		}
	}

	protected override void OnMove(Vector3 delta)
	{
	}


}
