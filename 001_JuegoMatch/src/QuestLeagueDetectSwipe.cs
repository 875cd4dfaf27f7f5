/*
 * Sets isSwipe when a left or right swipe is reported after the start of the current Update; the
 * other swipe hooks do nothing.
 */
using UnityEngine;
using Torravan;

public class QuestLeagueDetectSwipe : NGUIDetectSwipe
{
		public bool isSwipe = false;

	public override void Update ()
	{
		// Clearing the flag before base.Update keeps a swipe from an earlier frame from lingering.
		isSwipe = false;
		base.Update ();
	}

		protected override void OnStartSwipe ()
		{
		}

		protected override void OnCancelSwipe ()
		{
		}
	
		protected override void OnSwipe (Direction dir, Vector3 delta)
		{
				DebugUtils.Log ("QuestLeagueDetectSwipe swipe:" + dir + " " + delta.x + " " + delta.y);
				switch (dir) {
				case Direction.Left:
						isSwipe = true;
						break;
				case Direction.Right:
						isSwipe = true;
						break;
				}
		}
	
		protected override void OnMove (Vector3 delta)
		{
		}
}
