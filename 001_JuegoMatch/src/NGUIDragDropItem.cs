/*
 * Drag-and-drop slot item built on NGUI's UIDragDropItem. A drag starts only when no other drag
 * runs and the collision mask is off, optionally leaving an empty clone in place. On release the
 * item fills an empty droppable slot, swaps with an occupied one when both allow it, or tweens
 * back to its start and resets through moveReset. Subclasses supply the drop test and icon work
 * through the virtual hooks.
 */
using UnityEngine;

public class NGUIDragDropItem : UIDragDropItem 
{
	Vector3 orgPos;
	protected Transform orgTransParent;
	private GameObject _clone;
	private GameObject _surface;
	private float defaultReturnSec = 0.5f;

	public bool emptyOnDrag;
	public bool changeOnDrop;
	public bool stacked;

	protected override void Awake () 
	{
		base.Awake();
		
		// Items are never cloned by the base class, and an empty slot stays disabled until it
		// holds something; Stacked keeps the two flags together.
		cloneOnDrag = false;

		if(!stacked)
		{
			base.enabled = false;
		}
	}

	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnDragDropStart()
	{
		Torravan.DebugUtils.Log("OnDragDropStart:"+gameObject.name, Torravan.DebugUtils.Hockey.SEND_NEVER);

		// Clearing mDragging aborts the drag when another drag is running or input is masked.
		if(NGUIDragDropManager.CheckDraggable() == false)
		{
			mDragging = false;
			return;
		}
		
		if(Menu.MenuCollisionMask.instance.IsOn() == true)
		{
			mDragging = false;
			return;
		}

		NGUIDragDropManager.StartDrag();

		Torravan.SingletonMono<SoundProxy>.instance.PlaySoundEffect (SoundLabel.SEEvent.Tap);
		
		if(emptyOnDrag)
		{
			// The copy stays in the item's old spot, with the same local transform and name, for
			// MakeCloneEmpty to turn into an empty slot.
			_clone = NGUIUtil.AddChild(transform.parent.gameObject,this.gameObject);
			_clone.transform.localPosition = transform.localPosition;
			_clone.transform.localRotation = transform.localRotation;
			_clone.transform.localScale = transform.localScale;
			_clone.name = transform.gameObject.name;
			MakeCloneEmpty(_clone);
		}

		orgTransParent = transform.parent;
		
		scrollEnable(false);

		base.OnDragDropStart();

		// The world position after the base start is where a failed drop returns.
		orgPos = transform.position;
	}

	void Update()
	{
		if(mDragging)
		{
			if(Menu.MenuCollisionMask.instance.IsOn() == true)
			{
				// A mask turning on mid-drag ends the drag at the hovered object.
				StopDragging(UICamera.hoveredObject);
			}
		}
		base.Update();
	}

	private void scrollEnable(bool sw)
	{
		if(mDragScrollView!=null && mDragScrollView.scrollView!=null)
		{
			mDragScrollView.scrollView.enabled = sw;
		}
	}

	protected override void OnDragDropMove( Vector2 delta )
	{
		base.OnDragDropMove(delta);
	}

	protected override void OnDragDropEnd()
	{
		// Lowers the global drag count so the next drag can start.
		NGUIDragDropManager.EndDrag();
		base.OnDragDropEnd();
	}

	protected override void OnDragDropRelease( GameObject surface )
	{
		// Kept for moveReset, which finishes the release after the return tween.
		_surface = surface;

		if(surface != null && surface.transform.parent != null && Menu.MenuCollisionMask.instance.IsOn() == false)
		{
			NGUIDragDropItem surfaceItem = surface.GetComponent<NGUIDragDropItem>();
			NGUIDragDropItem myItem = gameObject.GetComponent<NGUIDragDropItem>();

			// 置いた場所が置ける場所か
			if(CheckDropableArea(surface) )
			{
				// ターゲットが空いてるかどうか。
				if(surfaceItem.stacked == false)
				{
					// 空き
					surfaceItem.stacked = true;
					// The target takes the item and becomes draggable; the clone becomes the
					// empty, disabled slot, and the dragged object is destroyed.
					surfaceItem.enabled = true;
					DropIcon(surface);
					
					if(myItem._clone != null)
					{
						NGUIDragDropItem clone = myItem._clone.GetComponent<NGUIDragDropItem>();
						clone.stacked = false;
						clone.enabled = false;
					}
					
					Torravan.GameObjectHelper.SafeDestroy(gameObject);
					Torravan.SingletonMono<SoundProxy>.instance.PlaySoundEffect (SoundLabel.SEEvent.Decide);
					
					base.OnDragDropRelease( surface );
					
					scrollEnable(true);
				}
				else
				{
					// アイテムが入ってる。
					if(changeOnDrop && surfaceItem.changeOnDrop)
					{
						surfaceItem.stacked = true;
						surfaceItem.enabled = true;
						
						// Put back at the clone's spot, or at orgPos without a clone, before the
						// clone is destroyed and SwapIcon runs.
						gameObject.transform.position = myItem._clone != null ? myItem._clone.transform.position : orgPos;
						
						Torravan.GameObjectHelper.SafeDestroy(myItem._clone);
						
						Torravan.SingletonMono<SoundProxy>.instance.PlaySoundEffect (SoundLabel.SEEvent.Decide);
						SwapIcon(surface,gameObject);
						
						base.OnDragDropRelease( surface );
						
						scrollEnable(true);
					}
					else
					{
						registReturnAnimation( gameObject, defaultReturnSec );
					}
				}
			}
			else
			{
				Torravan.DebugUtils.Log("not a draggable area, move back", Torravan.DebugUtils.Hockey.SEND_NEVER);
				registReturnAnimation( gameObject, defaultReturnSec );
			}
		}
		else
		{
			Torravan.DebugUtils.Log("surface or surface parent is null, move back", Torravan.DebugUtils.Hockey.SEND_NEVER);
			registReturnAnimation( gameObject, defaultReturnSec );
		}
	}

	virtual protected void registReturnAnimation( GameObject obj, float returnSec )
	{
		Torravan.SingletonMono<SoundProxy>.instance.PlaySoundEffect (SoundLabel.SEEvent.Back);
		
		if ( obj == null )
		{
			Torravan.DebugUtils.Log("registReturnAnimation:obj null", Torravan.DebugUtils.Hockey.SEND_NEVER);
		}
		else
		{
			Torravan.DebugUtils.Log("registReturnAnimation:obj="+obj.name+" X="+obj.transform.position.x+" to "+orgPos.x+" Y="+obj.transform.position.y+" to "+orgPos.y+" time="+returnSec , Torravan.DebugUtils.Hockey.SEND_NEVER);
		}
		// iTween calls moveReset on obj when the move ends; BeginBackDrag runs now and EndBackDrag
		// runs there.
		iTween.MoveTo(obj, iTween.Hash("x", orgPos.x, "y", orgPos.y, "time", returnSec, "oncomplete","moveReset", "oncompletetarget", obj));
		
		BeginBackDrag(_surface);
	}

	/// <summary>
	/// Removes the clone, completes the base release with the saved surface and re-enables
	/// scrolling.
	/// </summary>
	public void moveReset()
	{
		Torravan.DebugUtils.Log("moveReset", Torravan.DebugUtils.Hockey.SEND_NEVER);
		
		Torravan.GameObjectHelper.SafeDestroy(_clone);
		_clone = null;
		
		base.OnDragDropRelease( _surface );
		
		scrollEnable(true);
		
		EndBackDrag(_surface);
	}

	protected override void OnDisable()
	{
		if(mDragging)
		{
			StopDragging(UICamera.hoveredObject);
			// Disabling mid-drag runs the reset at once rather than waiting for a tween.
			moveReset();
		}
	}
	
	///子クラスでオーバーライドする関数

	virtual protected void BeginBackDrag( GameObject surface )
	{
	
	}

	virtual protected void EndBackDrag( GameObject surface )
	{
		
	}
	
	virtual protected void MakeCloneEmpty( GameObject clone )
	{
	
	}
	
	/// <summary>
	/// The default refuses every surface, so without an override each drop returns.
	/// </summary>
	virtual protected bool CheckDropableArea( GameObject target )
	{	
		return false;
	}
	
	virtual protected void DropIcon( GameObject surface )
	{
		
	}
	
	virtual protected void SwapIcon( GameObject surface, GameObject source )
	{
		
	}
	
	protected void Stacked(bool sw)
	{
		stacked = sw;
		enabled = sw;
	}
	
	public static GameObject Create(GameObject parent,GameObject prefab,string objName)
	{
		GameObject obj = NGUITools.AddChild(parent,prefab);
		obj.transform.localRotation = prefab.transform.localRotation;
		obj.transform.localScale = prefab.transform.localScale;
		obj.name = objName;

		// The prefab must carry NGUIDragDropItem; the item is wired to the grid, table and scroll
		// view around it, and both containers are told to reposition.
		NGUIDragDropItem ddItem = obj.GetComponent<NGUIDragDropItem>();

		ddItem.mGrid = NGUITools.FindInParents<UIGrid>(parent);
		ddItem.mTable = NGUITools.FindInParents<UITable>(parent);
		
		ddItem.mDragScrollView = obj.GetComponent<UIDragScrollView>();
		if (ddItem.mDragScrollView != null) ddItem.EnableDragScrollView();

		NGUITools.MarkParentAsChanged(obj);
		
		if(ddItem.mTable != null) ddItem.mTable.repositionNow = true;
		if(ddItem.mGrid != null) ddItem.mGrid.repositionNow = true;
		
		return obj;
	}
}
