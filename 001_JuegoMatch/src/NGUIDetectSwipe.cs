/*
 * Base component that turns a drag starting inside myWidget into swipe callbacks. Update starts a
 * gesture on a press inside the widget rect, then each frame compares the pointer with its
 * previous position and calls OnSwipe once a move passes dragThreshold, or OnMove otherwise;
 * subclasses override those hooks. A static mask counter shared by all instances, the drag-drop
 * counter and the back-key check can block both new and running gestures.
 */
using UnityEngine;

public class NGUIDetectSwipe : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance; OnMask and OffMask nest, and IsMask is true only while the count
	/// is positive.
	/// </summary>
	static int					maskCounter;
	
	public static void ResetMask()
	{
		maskCounter = 0;
	}
	
	public static bool IsMask()
	{
		if(maskCounter > 0)
		{
			return true;
		}
		return false;
	}
	
	public static void OffMask()
	{
		maskCounter--;
	}
	
	public static void OnMask()
	{
		maskCounter++;
	}
	
	public enum CheckDirection
	{
		Both,
		Horizontal,
		Vertical,
		HorizontalLoose,
		VerticalLoose,
	}
	
	public enum Direction
	{
		None = 0,
		Up,
		Down,
		Left,
		Right,
	}
	
	public UIWidget				myWidget;
	public GameObject			myParent;
	public NGUIUtil				util;

	Direction 					preDir = Direction.None;
	Vector3						preTargetPos = Vector3.zero;

	public bool					onPush;
	public bool					notCheck;

	public CheckDirection		checkDirection = CheckDirection.Both;
	public float				dragThreshold = 10f;
	public bool					TouchReleaseCheck = true;

	public virtual void Start()
	{
		if(myWidget == null)
		{
			myWidget = GetComponent<UIWidget>();
		}
		// Start needs a parent; Update does nothing until both myWidget and a parent NGUIUtil are
		// found.
		myParent = transform.parent.gameObject;
		
		util = NGUITools.FindInParents<NGUIUtil>(myParent);
	}
	
	/// <summary>
	/// False when no dialog manager exists; otherwise whether it holds any dialog.
	/// </summary>
	bool checkShowDialog()
	{
		if(NGUIDialogManager.instance == null)
		{
			return false;
		}
		return NGUIDialogManager.instance.IsVisible();
	}

	bool checkCollisionMask()
	{
		if(Menu.MenuCollisionMask.instance == null)
		{
			return false;
		}
		return Menu.MenuCollisionMask.instance.IsOn();
	}

	/// <summary>
	/// Hook that lets subclasses veto starting or continuing a gesture; both press checks consult
	/// it.
	/// </summary>
	protected virtual bool CheckTouch()
	{
		return true;
	}

	bool checkTouchEdge()
	{
		if(!DetectBackKey.CheckEnable())
		{
			return false;
		}

		if(CheckTouch() == false)
		{
			return false;
		}

		if(IsMask() == true)
		{
			return false;
		}

		// A fresh press clears preDir, so the same direction can fire again.
		if(Input.GetMouseButtonDown(0) && NGUIDragDropManager.CheckDraggable() == true)
		{
			preDir = Direction.None;
			return true;
		}

		// With TouchReleaseCheck off, a held button may restart a gesture without a new press.
		// preDir is kept in that case, so holding repeats only a changed direction.
		if( TouchReleaseCheck == false && Input.GetMouseButton(0) && NGUIDragDropManager.CheckDraggable() == true)
		{
			return true;
		}
		
		return false;
	}

	bool checkTouch()
	{
		if(!DetectBackKey.CheckEnable())
		{
			return false;
		}

		if(CheckTouch() == false)
		{
			return false;
		}

		if(IsMask() == true)
		{
			return false;
		}
		
		if(Input.GetMouseButton(0) && NGUIDragDropManager.CheckDraggable() == true)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Clears gesture state and calls OnCancelSwipe; OnDisable uses it, so a gesture cut off by
	/// disabling is still reported as cancelled.
	/// </summary>
	public void Reset()
	{
		preTargetPos = Vector3.zero;
		onPush = false;
		notCheck = false;
		preDir = Direction.None;
		OnCancelSwipe();
	}
	
	void OnDisable()
	{
		Reset();
	}

	public virtual void Update()
	{
		if(myWidget != null && util != null)
		{
			if(onPush == false)
			{
				if(checkTouchEdge() == true)
				{
					// The pointer is moved into the parent's local space, the same space that the
					// widget rect test and later deltas use.
					Vector3 pos = myParent.transform.InverseTransformPoint(util.MouseWorldPos);
					
					bool result = NGUIUtil.CheckRectInBox(gameObject, pos, myWidget);
					if(result == true)
					{
						onPush = true;
						notCheck = false;
						preTargetPos = pos;

						OnStartSwipe();
					}
				}
			}
			else if(onPush == true)
			{
				// Releasing, or being blocked mid-gesture, cancels it.
				if(checkTouch() == false)
				{
					onPush = false;
					preDir = Direction.None;
					OnCancelSwipe();
				}
				else
				{
					Vector3 hitPos = myParent.transform.InverseTransformPoint(util.MouseWorldPos);
					// checkVec is the move since the last frame, because preTargetPos is updated
					// each frame below. With dragThreshold 10, a move needs more than 10 units in
					// one frame: 15 left gives Left, while 5 per frame gives only OnMove.
					Vector3 checkVec = hitPos - preTargetPos;
					switch(checkDirection)
					{
						case CheckDirection.Both:
							// x is tested first, so a frame past the threshold on both axes counts
							// as horizontal.
							if(Mathf.Abs(checkVec.x) > dragThreshold)
							{
								if(checkVec.x < 0)
								{
									if(preDir != Direction.Left)
									{
										OnSwipe(Direction.Left, checkVec);
										preDir = Direction.Left;
									}
								}
								else
								{
									if(preDir != Direction.Right)
									{
										OnSwipe(Direction.Right, checkVec);
										preDir = Direction.Right;
									}
								}
								
								// Reaching here with a direction set ends the gesture even when
								// OnSwipe was skipped as a repeat; preDir is cleared only when
								// TouchReleaseCheck is on.
								if(preDir != Direction.None)
								{
									if(TouchReleaseCheck == true)
									{
										preDir = Direction.None;
									}
									onPush = false;
								}
								else
								{
									OnMove(checkVec);
								}
							}
							else if(Mathf.Abs(checkVec.y) > dragThreshold)
							{
								if(checkVec.y < 0)
								{
									if(preDir != Direction.Down)
									{
										OnSwipe(Direction.Down, checkVec);
										preDir = Direction.Down;
									}
								}
								else
								{
									if(preDir != Direction.Up)
									{
										OnSwipe(Direction.Up, checkVec);
										preDir = Direction.Up;
									}
								}
								
								if(preDir != Direction.None)
								{
									if(TouchReleaseCheck == true)
									{
										preDir = Direction.None;
									}
									onPush = false;
								}
								else
								{
									OnMove(checkVec);
								}
							}
							else
							{
								OnMove(checkVec);
							}
							break;
						case CheckDirection.VerticalLoose:
							// Either axis past the threshold triggers, but only the sign of y
							// picks the direction: x 15, y 0 gives Up.
							if(Mathf.Abs(checkVec.x) > dragThreshold || Mathf.Abs(checkVec.y) > dragThreshold )
							{
								if(checkVec.y < 0)
								{
									if(preDir != Direction.Down)
									{
										OnSwipe(Direction.Down, checkVec);
										preDir = Direction.Down;
									}
								}
								else
								{
									if(preDir != Direction.Up)
									{
										OnSwipe(Direction.Up, checkVec);
										preDir = Direction.Up;
									}
								}
				
								if(preDir != Direction.None)
								{
									if(TouchReleaseCheck == true)
									{
										preDir = Direction.None;
									}
									onPush = false;
								}
								else
								{
									OnMove(checkVec);
								}
							}
							else
							{
								OnMove(checkVec);
							}
							break;
							
						case CheckDirection.HorizontalLoose:
							// Same as VerticalLoose, with x deciding the direction: x 0, y -15
							// gives Right.
							if(Mathf.Abs(checkVec.x) > dragThreshold || Mathf.Abs(checkVec.y) > dragThreshold)
							{
								if(checkVec.x < 0)
								{
									if(preDir != Direction.Left)
									{
										OnSwipe(Direction.Left, checkVec);
										preDir = Direction.Left;
									}
								}
								else
								{
									if(preDir != Direction.Right)
									{
										OnSwipe(Direction.Right, checkVec);
										preDir = Direction.Right;
									}
								}
								
								if(preDir != Direction.None)
								{
									if(TouchReleaseCheck == true)
									{
										preDir = Direction.None;
									}
									onPush = false;
								}
								else
								{
									OnMove(checkVec);
								}
							}
							else
							{
								OnMove(checkVec);
							}
							break;

						case CheckDirection.Horizontal:
							// A y move past the threshold first sets notCheck, which ignores the
							// rest of this gesture. y is tested before x, so a frame past both is
							// also ignored.
							if(notCheck == false)
							{
								if( Mathf.Abs( checkVec.y ) > dragThreshold )
								{
									notCheck = true;
								}
								else if(Mathf.Abs(checkVec.x) > dragThreshold)
								{
									if(checkVec.x < 0)
									{
										if(preDir != Direction.Left)
										{
											OnSwipe(Direction.Left, checkVec);
											preDir = Direction.Left;
										}
									}
									else
									{
										if(preDir != Direction.Right)
										{
											OnSwipe(Direction.Right, checkVec);
											preDir = Direction.Right;
										}
									}
									
									if(preDir != Direction.None)
									{
										if(TouchReleaseCheck == true)
										{
											preDir = Direction.None;
										}
										onPush = false;
									}
									else
									{
										OnMove(checkVec);
									}
								}
								else
								{
									OnMove(checkVec);
								}
							}
							break;
						case CheckDirection.Vertical:
							// Mirror of Horizontal: an x move stops checking until the next press.
							if(notCheck == false)
							{
								if( Mathf.Abs( checkVec.x ) > dragThreshold )
								{
									notCheck = true;
								}
								else if(Mathf.Abs(checkVec.y) > dragThreshold)
								{
									if(checkVec.y < 0)
									{
										if(preDir != Direction.Down)
										{
											OnSwipe(Direction.Down, checkVec);
											preDir = Direction.Down;
										}
									}
									else
									{
										if(preDir != Direction.Up)
										{
											OnSwipe(Direction.Up, checkVec);
											preDir = Direction.Up;
										}
									}

									if(preDir != Direction.None)
									{
										if(TouchReleaseCheck == true)
										{
											preDir = Direction.None;
										}
										onPush = false;
									}
									else
									{
										OnMove(checkVec);
									}
								}
								else
								{
									OnMove(checkVec);
								}
							}
							break;
					}
					preTargetPos = hitPos;
				}
			}
		}
	}

	/// <summary>
	/// Hooks called from Update: start on an accepted press, cancel on release or Reset, swipe once
	/// per direction change, and move on frames below the threshold.
	/// </summary>
	protected virtual void OnStartSwipe()
	{
		
	}

	protected virtual void OnCancelSwipe()
	{

    }

	protected virtual void OnSwipe(Direction dir, Vector3 delta)
	{
        
    }

	protected virtual void OnMove(Vector3 delta)
	{

    }
}
