// Stand-in for NGUI's layout and scrolling (grid, table, scroll view, bars, centring, wrapping), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIGrid : UIWidgetContainer
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) Reposition(); }

	List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	public bool RemoveChild(Transform t)
	{
		if (!GetChildList().Contains(t)) return false;
		t.parent = null;
		Reposition();
		return true;
	}

	public void Reposition()
	{
		repositionNow = false;
		int x = 0, y = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

// The game's tables are lists of rows (one column, as its comments say): each active child goes under the last, by its widgets' bounds.
public class UITable : UIWidgetContainer
{
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Sorting sorting = Sorting.Alphabetic; // the game relies on rows ordered by name unless it says otherwise
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) Reposition(); }

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
			if (transform.GetChild(i).gameObject.activeSelf) children.Add(transform.GetChild(i));
		// Custom leaves the hierarchy order as None does, whereas NGUI's table sorts Custom
		// through onCustomSort or its overridable Sort.
		if (sorting == Sorting.Alphabetic) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		float y = 0f;
		foreach (Transform t in children)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t);
			Vector3 min = b.center - b.extents, max = b.center + b.extents;
			t.localPosition = new Vector3(-min.x, y - max.y, t.localPosition.z);
			y -= max.y - min.y;
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	float mValue = 1f;
	float mAlpha = 1f;
	public int numberOfSteps;
	public Transform thumb;
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		// Only the number changes here: the foreground widget and the thumb are neither resized
		// nor moved, as NGUI's bar does on each change.
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before != this.value) EventDelegate.Execute(onChange);
		}
	}

	/// <summary>
	/// The thumb's widget keeps its alpha here, whereas NGUI's bar fades it too.
	/// </summary>
	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = value;
			if (foregroundWidget != null) foregroundWidget.alpha = value;
			if (backgroundWidget != null) backgroundWidget.alpha = value;
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public float momentumAmount = 35f;
	public float dampenStrength = 9f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;
	public UICenterOnChild centerOnChild;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Bounds mBounds;
	protected bool mCalculatedBounds;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
	public bool isDragging { get { return false; } } // no touches drag the view here
	bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	void Awake() { mTrans = transform; }

	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		if (mTrans == null) mTrans = transform;
		mTrans.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
		UpdateScrollbars(false);
	}

	void SetDragAmount(float x, float y)
	{
		Bounds b = bounds;
		Vector3 min = b.center - b.extents, max = b.center + b.extents;
		if (min.x == max.x || min.y == max.y) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(min.x + hx, max.x - hx, x), oy = Mathf.Lerp(max.y - hy, min.y + hy, y);
		MoveRelative(new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f));
	}

	public void ResetPosition()
	{
		mCalculatedBounds = false;
		SetDragAmount(0f, 0f);
		SetDragAmount(0f, 0f);
	}

	public void UpdatePosition()
	{
		mCalculatedBounds = false;
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f);
	}

	/// <summary>
	/// Only the bars' values are set here: their size is left alone and showScrollBars is never
	/// read, while NGUI sizes each bar to the visible share and fades the bars by that setting.
	/// </summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (recalculateBounds) mCalculatedBounds = false;
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		Vector3 min = b.center - b.extents, max = b.center + b.extents;
		if (horizontalScrollBar != null) horizontalScrollBar.value = ScrollValue(clip.x - clip.z * 0.5f - min.x, max.x - clip.x - clip.z * 0.5f);
		if (verticalScrollBar != null) verticalScrollBar.value = ScrollValue(max.y - clip.y - clip.w * 0.5f, clip.y - clip.w * 0.5f - min.y);
	}

	static float ScrollValue(float before, float after)
	{
		float total = before + after;
		return total > 0.001f ? before / total : 0f;
	}

	/// <summary>
	/// A release only recenters here, and onDragStarted, onDragFinished and onStoppedMoving never
	/// run, unlike NGUI, which calls them when a drag starts, when it ends and when its momentum
	/// dies out.
	/// </summary>
	public void Press(bool pressed) { if (!pressed && centerOnChild != null) centerOnChild.Recenter(); }

	// The wheel step (NGUI's scrollWheelFactor 0.25) is applied at once, scaled by the momentum, instead of over frames.
	public void Scroll(float delta)
	{
		float d = -delta * 0.25f * momentumAmount;
		MoveRelative(new Vector3(canMoveHorizontally ? d : 0f, canMoveVertically ? -d : 0f, 0f));
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
	public UIScrollView mScroll;

	/// <summary>
	/// The view is only looked up here: no OnPress, OnDrag or OnScroll is passed on to it, as
	/// NGUI's UIDragScrollView does.
	/// </summary>
	void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		mScroll = scrollView;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public delegate void OnFinished();

	public OnCenterCallback onCenter;
	public OnFinished onFinished;
	GameObject mCenteredObject;
	UIScrollView mScrollView;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public void Recenter()
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView == null) return;
		Transform panelTrans = mScrollView.panel.transform;
		Vector4 clip = mScrollView.panel.finalClipRegion;
		Vector3 center = new Vector3(clip.x, clip.y, 0f);
		float min = float.MaxValue;
		Transform closest = null;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			Vector3 d = panelTrans.InverseTransformPoint(t.position) - center;
			float sqr = d.x * d.x + d.y * d.y;
			if (sqr < min) { min = sqr; closest = t; }
		}
		CenterOn(closest, center);
	}

	/// <summary>
	/// The view jumps at once and onFinished runs straight away, where NGUI springs the view over
	/// frames and runs onFinished when the spring stops.
	/// </summary>
	void CenterOn(Transform target, Vector3 center)
	{
		if (target == null) return;
		mCenteredObject = target.gameObject;
		Vector3 offset = center - mScrollView.panel.transform.InverseTransformPoint(target.position);
		if (mScrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (mScrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		mScrollView.MoveRelative(offset);
		if (onCenter != null) onCenter(mCenteredObject);
		if (onFinished != null) onFinished();
	}
}

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal;
	protected bool mFirstTime = true;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortAlphabetically();
		WrapContent();
		if (mScroll != null) mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
		mFirstTime = false;
	}

	protected virtual void OnMove(UIPanel panel) { WrapContent(); }

	bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return true;
	}

	public void SortAlphabetically()
	{
		if (!CacheScrollView()) return;
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i) mChildren.Add(mTrans.GetChild(i));
		mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < mChildren.Count; ++i)
			mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
	}

	public void WrapContent()
	{
		if (mPanel == null) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; ++i) corners[i] = mTrans.InverseTransformPoint(corners[i]);
		Vector3 center = (corners[0] + corners[2]) * 0.5f;
		foreach (Transform t in mChildren)
		{
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			float shift = distance < -extents ? extents * 2f : distance > extents ? -extents * 2f : 0f;
			if (mHorizontal) pos.x += shift; else pos.y += shift;
			t.localPosition = pos;
			float d = mHorizontal ? pos.x - center.x : pos.y - center.y;
			float half = (mHorizontal ? corners[2].x - corners[0].x : corners[2].y - corners[0].y) * 0.5f + itemSize;
			t.gameObject.SetActive(d > -half && d < half);
		}
	}
}
