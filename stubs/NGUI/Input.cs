// Stand-in for NGUI's input side (camera, buttons, toggles, inputs, sliders' triggers, drag and drop), written from the game's calls.
// There are no touches here: state is held, and delegates run when a value is set or an NGUI message (OnClick, OnPress...) is sent.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }
	public delegate void OnSchemeChange();

	public class MouseOrTouch
	{
		public Vector2 delta;
		public Vector2 totalDelta;
	}

	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static OnSchemeChange onSchemeChange;
	public static GameObject hoveredObject;
	public static MouseOrTouch currentTouch;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }
}

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	Color mDefaultColor = Color.white;
	bool mInitDone;
	State mState = State.Normal;

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; if (mState == State.Normal) SetState(State.Normal, true); }
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) mDefaultColor = w.color;
	}

	// The state colour goes to this object's widget, at once or through a TweenColor over the duration.
	public virtual void SetState(State state, bool instant)
	{
		Init();
		mState = state;
		Color c = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		if (instant || duration <= 0f) w.color = c;
		else TweenColor.Begin(gameObject, duration, c);
	}
}

public class UIButton : UIButtonColor
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null) return;
		string name = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : normalSprite;
		if (string.IsNullOrEmpty(name)) name = normalSprite;
		if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}

	void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIToggle : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;

	/// <summary>
	/// Only the value and onChange are kept here: no active sprite is shown or hidden, and no other
	/// toggle in the same group is switched off, as NGUI's UIToggle does.
	/// </summary>
	public bool value
	{
		get { return mIsActive; }
		set { if (mIsActive != value) { mIsActive = value; EventDelegate.Execute(onChange); } }
	}

	void OnClick() { if (enabled) value = !value; }
}

public class UIInput : MonoBehaviour
{
	public int characterLimit;
	public string defaultText = "";
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";

	/// <summary>
	/// No label shows the value or defaultText here, unlike NGUI's UIInput, which draws them on its
	/// label.
	/// </summary>
	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onHoverOut = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnHover(bool isOver) { if (!isOver) EventDelegate.Execute(onHoverOut); }
	void OnPress(bool pressed) { EventDelegate.Execute(pressed ? onPress : onRelease); }
	void OnClick() { EventDelegate.Execute(onClick); }
}

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag;
	public float pressAndHoldDelay = 1f;
	public bool interactable = true;

	protected Transform mTrans;
	protected UIDragScrollView mDragScrollView;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected UICamera.MouseOrTouch mTouch;
	protected bool mPressed;
	protected bool mDragging;
	protected float mDragStartTime;

	protected virtual void Awake() { mTrans = transform; }
	protected virtual void OnDisable() { if (mDragging) StopDragging(UICamera.hoveredObject); }

	protected virtual void Start()
	{
		mDragScrollView = GetComponent<UIDragScrollView>();
		mGrid = NGUITools.FindInParents<UIGrid>(mTrans.parent != null ? mTrans.parent.gameObject : null);
		mTable = NGUITools.FindInParents<UITable>(mTrans.parent != null ? mTrans.parent.gameObject : null);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!interactable) return;
		if (isPressed)
		{
			mTouch = UICamera.currentTouch;
			mDragStartTime = RealTime.time + pressAndHoldDelay;
			mPressed = true;
		}
		else mPressed = false;
	}

	protected virtual void Update()
	{
		if (restriction == Restriction.PressAndHold && mPressed && !mDragging && mDragStartTime < RealTime.time) StartDragging();
	}

	protected virtual void OnDragStart()
	{
		if (!interactable || !enabled || mTouch != UICamera.currentTouch) return;
		if (restriction == Restriction.PressAndHold) return;
		StartDragging();
	}

	void StartDragging()
	{
		if (mDragging) return;
		mDragging = true;
		OnDragDropStart();
	}

	protected void EnableDragScrollView() { if (mDragScrollView != null) mDragScrollView.enabled = true; }

	public void StopDragging(GameObject go)
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(go);
	}

	/// <summary>
	/// Only the drag scroll view is turned off here: cloneOnDrag is never read, while NGUI's item
	/// clones itself on drag start when it is set.
	/// </summary>
	protected virtual void OnDragDropStart()
	{
		if (mDragScrollView != null) mDragScrollView.enabled = false;
	}

	protected virtual void OnDragDropMove(Vector2 delta) { mTrans.localPosition += (Vector3)delta; }

	/// <summary>
	/// The surface is ignored here, so the item stays under its old parent; NGUI moves it into a
	/// UIDragDropContainer found above the surface.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mTouch = null;
		mDragging = false;
		EnableDragScrollView();
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() { }
}
