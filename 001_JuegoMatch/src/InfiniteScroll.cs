/*
 * Runs a vertical NGUI list where many rows stay cheap. Create adds the component, and Init builds
 * one empty, cell-sized placeholder per item under the Grid child. Init then lays the placeholders
 * out, sizes the Drag collider to cover them and shifts the panel so row 0 sits at the top of the
 * view. Each frame, Update calls CallOnLoad, which asks the caller's OnLoadItem to fill
 * placeholders that come within loadArea of the view. It unloads filled ones that move past the
 * wider destroyArea. A placeholder counts as loaded when it has children, so the load and unload
 * delegates must add and remove those children.
 */
using UnityEngine;

public class InfiniteItemData : MonoBehaviour
{
	public int index;
}

/// <summary>
/// Support class for infinite scroll.
/// </summary>
public class InfiniteScrollView : MonoBehaviour
{
	private GameObject	grid;
	private UIGrid		uiGrid;
	private GameObject	drag;
	private UIScrollView scrollView;
	private UIWidget dragWidget;
	private UIPanel scrollViewPanel;
	private OnLoadItemDelegate OnLoadItem;
	private OnUnloadItemDelegate OnUnloadItem;

	private int itemCount;
	private float loadArea = 500.0f;
	private const float destroyMargin = 1000.0f;
	/// <summary>
	/// destroyArea is loadArea (the viewArea passed to Init) plus 1000. A row loads within loadArea
	/// of the view but unloads only once it is 1000 units further out, so a row near the load edge
	/// is not dropped as soon as it moves slightly.
	/// </summary>
	private float destroyArea;

	public const float defaultDampenStrength = 2.0f;
	public const float defaultMomentumAmount = 20.0f;

	public delegate void OnLoadItemDelegate( GameObject go, int itemIndex );
	public delegate void OnUnloadItemDelegate( GameObject go, int itemIndex );

	/// <summary>
	/// Create support object for infinite scroll.
	/// </summary>
	public static InfiniteScrollView Create(
			GameObject go,
			int itemCount,
			Vector3 cellSize,
			Vector3 panelSize,
			Vector3 panelOffset,
			float viewArea,
			OnLoadItemDelegate OnLoadItem,
			OnUnloadItemDelegate OnUnloadItem   = null
	) {
		InfiniteScrollView infiniteScrollView = go.AddComponent< InfiniteScrollView >();
		infiniteScrollView.Init( itemCount, cellSize, panelSize, panelOffset, viewArea, OnLoadItem, OnUnloadItem );
		return infiniteScrollView;

	}
	
	/// <summary>
	/// Initialize.
	/// </summary>
	private void Init(
			int itemCount,
			Vector3 cellSize,
			Vector3 panelSize,
			Vector3 panelOffset,
			float viewArea,
			OnLoadItemDelegate OnLoadItem,
			OnUnloadItemDelegate OnUnloadItem
	) {
		this.itemCount = itemCount;
		this.OnLoadItem = OnLoadItem;
		this.OnUnloadItem = OnUnloadItem;
		this.loadArea = viewArea;
		this.destroyArea = this.loadArea + destroyMargin;

		grid = transform.FindChild( "Grid" ).gameObject;
		uiGrid = grid.GetComponent<UIGrid>();
		uiGrid.cellWidth  = cellSize.x;
		uiGrid.cellHeight = cellSize.y;

		drag = transform.FindChild( "Drag" ).gameObject;
		dragWidget = drag.GetComponent<UIWidget>();

		scrollView = GetComponent< UIScrollView >();
		scrollView.dampenStrength = defaultDampenStrength;
		scrollView.momentumAmount = defaultMomentumAmount;
		scrollViewPanel = scrollView.gameObject.GetComponent< UIPanel >();
		scrollViewPanel.SetRect( 0, 0, panelSize.x, panelSize.y );

		// create item.
		for( int i = 0; i < itemCount; i++ ) {
			// Each placeholder is an empty widget one cell in size, so UIGrid can lay it out; its
			// content comes later from OnLoadItem.
			GameObject item = new GameObject( "item" + i );
			item.transform.parent = grid.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.layer = scrollView.gameObject.layer;
			UIWidget widget = item.AddComponent<UIWidget>();
			widget.width  = (int)uiGrid.cellWidth;
			widget.height = (int)uiGrid.cellHeight;
		}
		// grid reposition.
		uiGrid.Reposition();

		// Reposition runs first because CallOnLoad reads each placeholder's localPosition.
		CalcDragArea();
		CallOnLoad();

		float viewHeight = scrollViewPanel.baseClipRegion.w;
		// dy puts row 0 at the top of the view. With a 600-high clip and 100-high cells, dy = 300
		// - 50 = 250. The panel moves up 250 while clipOffset moves the clip down 250, so the clip
		// stays put and row 0's top meets the clip's top.
		float dy = viewHeight * 0.5f - uiGrid.cellHeight * 0.5f;
		scrollViewPanel.clipOffset = new Vector2( 0, -dy );
		Vector3 pos = scrollViewPanel.transform.localPosition + panelOffset;
		pos.y += dy;
		scrollViewPanel.transform.localPosition = pos;

		scrollView.UpdatePosition( );
	}

	/// <summary>
	/// Attach Scroll Bar.
	/// </summary>
	public void SetScrollBar( UIScrollBar scrollBar ) {
		switch( scrollView.movement ) {
		case UIScrollView.Movement.Horizontal:
			scrollView.horizontalScrollBar = scrollBar;
			scrollView.UpdatePosition();
			break;
		case UIScrollView.Movement.Vertical:
			scrollView.verticalScrollBar = scrollBar;
			scrollView.UpdatePosition();
			break;
		}
	}

	/// <summary>
	/// Set current scroll position.
	/// </summary>
	public void SetCurrentScrollPosition( int index, int positionIndex ) {
		// Moves relative to the current position so that row index ends up where row positionIndex
		// is now. From the top (y 250, 100-high cells), index 5 and positionIndex 2 add 300, which
		// puts row 5 in the third slot.
		Vector3 pos = GetCurrentScrollPosition();
		pos.y += ( index - positionIndex ) * uiGrid.cellHeight;
		SetCurrentScrollPosition( pos );
	}

	public void SetCurrentScrollPosition( Vector3 pos ) {
		float viewHeight    = scrollViewPanel.baseClipRegion.w;
		float fullHeight    = itemCount * uiGrid.cellHeight;
		// With 20 rows of 100 and a 600 view, max = 2000 - 300 - 50 = 1650, which puts the last
		// row's bottom on the view's bottom, and min = 250. The minimum is applied last, so a list
		// shorter than the view (3 rows: max = -50) stays pinned at the top.
		float maxPos        = fullHeight - viewHeight * 0.5f - uiGrid.cellHeight * 0.5f;
		if( pos.y >= maxPos ) {
			pos.y = maxPos;
		}
		float minPos = viewHeight * 0.5f - uiGrid.cellHeight * 0.5f;
		if( pos.y <= minPos ) {
			pos.y = minPos;
		}
		scrollViewPanel.transform.localPosition = pos;
		scrollViewPanel.clipOffset = new Vector2( -pos.x, -pos.y );
	}

	/// <summary>
	/// Get current scroll position.
	/// </summary>
	public Vector3 GetCurrentScrollPosition() {
		return scrollViewPanel.transform.localPosition;
	}

	/// <summary>
	/// Calculate the region of the drag.
	/// </summary>
	private void CalcDragArea() {
		// 子の数に応じてサイズを変化させる
		BoxCollider boxCollider = drag.GetComponent<BoxCollider>();
		drag.transform.localPosition = grid.transform.localPosition;
		int childCount  = grid.transform.childCount;

		Vector3 size = boxCollider.size;
		if( uiGrid.maxPerLine > 0 ) {
			size.x = uiGrid.maxPerLine * uiGrid.cellWidth;
			// Rows are rounded up: 7 children with 3 per line give (7 + 2) / 3 = 3 rows.
			size.y = uiGrid.cellHeight * ( ( childCount + uiGrid.maxPerLine - 1 ) / uiGrid.maxPerLine );
		} else {
			size.x = uiGrid.cellWidth;
			size.y = uiGrid.cellHeight * childCount;
		}
		boxCollider.size = size;

		Vector3 center = boxCollider.center;
		// This offset is added to the Drag transform itself, not to the collider's center, so the
		// collider reaches down size.y from row 0's top.
		center.y = -size.y * 0.5f + uiGrid.cellHeight * 0.5f;
		Vector3 pos = drag.transform.localPosition;
		pos += center;
		drag.transform.localPosition = pos;

		// Widgetのサイズも変化させる
		if( dragWidget ) {
			dragWidget.SetRect( pos.x - size.x * 0.5f, pos.y - size.y * 0.5f, size.x, size.y );
		}
	}

	/// <summary>
	/// OnUnloadItemで渡すデリゲートのデフォルト実装.
	/// </summary>
	public void DefaultUnloadItem( GameObject parent ) {
		Transform trans = parent.transform;
		// Destroy takes effect after the current frame's update, so childCount and indices stay
		// stable in this loop. CallOnLoad's load pass in the same frame still sees the placeholder
		// as filled.
		for( int i = 0; i < trans.childCount; i++ ) {
			Transform child = trans.GetChild( i );
			if( child ) {
				UIDragScrollView dragScrollView = child.gameObject.GetComponentInChildren<UIDragScrollView>();
				dragScrollView.scrollView = null;
				dragScrollView.mScroll = null;
				Destroy( child.gameObject );
			}
		}
	}

	/// <summary>
	/// Load items.
	/// </summary>
	private void CallOnLoad() {
		if( OnLoadItem == null ) {
			return;
		}

		UIPanel panel = scrollViewPanel;

		// Register "OnLoadItem" or "OnUnloadItem" when the area is within a certain range.
		// Get the scroll area, and calculate the appropriate position.
		float	areaMax = panel.baseClipRegion.w * 0.5f + panel.clipOffset.y + panel.transform.localPosition.y;
		float	areaMin = -panel.baseClipRegion.w * 0.5f + panel.clipOffset.y + panel.transform.localPosition.y;

		Vector3	localCenter	= Vector3.zero;
		Vector3	localSize	= new Vector3( uiGrid.cellWidth, uiGrid.cellHeight, 0 );
		Bounds	b	= new Bounds( localCenter, localSize );
		float	centerW	= b.center.y;
		float	extentsW	= b.extents.y;
		// The limits are widened by half a cell, so a row counts while any part of it is in range.
		// With a 600 clip, the panel at 250 and clipOffset -250, areaMax = 300. With loadArea 500
		// and 100-high cells, contentMax = 850 and contentMin = -850.
		float	destroyMax	= areaMax + destroyArea - ( centerW - extentsW );
		float	destroyMin	= areaMin - destroyArea - ( centerW + extentsW );
		float	contentMax	= areaMax + loadArea - ( centerW - extentsW );
		float	contentMin	= areaMin - loadArea - ( centerW + extentsW );

		// Unload (destroy) items which is out area.
		for( int j = 0; j < grid.transform.childCount; j++ ) {
			Transform tr = grid.transform.GetChild( j );
			Vector3 pos = tr.localPosition + panel.transform.localPosition + grid.transform.localPosition;
			if( tr.childCount > 0 ) {
				if( pos.y > destroyMax || pos.y < destroyMin ) {
					if( OnUnloadItem != null ) {
						OnUnloadItem( tr.gameObject, j );
					} else {
						DefaultUnloadItem( tr.gameObject );
					}
				}
			}
		}

		// Load items which is in area.
		for( int j = 0; j < grid.transform.childCount; j++ ) {
			Transform tr = grid.transform.GetChild( j );
			Vector3 pos = tr.localPosition + panel.transform.localPosition + grid.transform.localPosition;
			// Only empty placeholders load. In that example, row 11 at -1100 + 250 = -850 loads,
			// while row 12 at -950 does not.
			if( tr.childCount == 0 )
			if( pos.y <= contentMax && pos.y >= contentMin ) {
				// OnLoadItem must add a child whose hierarchy holds a UIDragScrollView or a
				// UIButton, which then gets one added. That component is pointed at this scroll
				// view, so dragging the item scrolls the list.
				OnLoadItem( tr.gameObject, j );

				Transform item = tr.GetChild( 0 );
				UIDragScrollView dragScrollView = item.gameObject.GetComponentInChildren<UIDragScrollView>();
				if( dragScrollView == null ) {
					UIButton button = item.gameObject.GetComponentInChildren<UIButton>();
					dragScrollView = button.gameObject.AddComponent< UIDragScrollView >();
				}
				dragScrollView.scrollView = scrollView;
			}
		}
	}

	/// <summary>
	/// OnUpdate.
	/// </summary>
	public void Update() {
		// Load and unload run every frame; once the scroll view is disabled here, nothing in this
		// class enables it again.
		CallOnLoad();
		if( scrollView.showScrollBars == UIScrollView.ShowCondition.OnlyIfNeeded
		&& scrollView.verticalScrollBar.alpha == 0.0f ) {
			scrollView.enabled = false;
		}
	}
}
