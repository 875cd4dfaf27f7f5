// Stand-in for NGUI's widgets and panels, written from the game's calls: they hold what the code sets and reads.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UISpriteData
{
	public string name;
}

// The atlases' art is not here: an atlas holds the sprites put into its list, none otherwise.
public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UIFont : MonoBehaviour { }

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}

public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	/// <summary>
	/// Anchors here are applied once, by SetAnchor, and this setting is never read; NGUI keeps
	/// re-evaluating anchors during its update loop under the default OnUpdate.
	/// </summary>
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;
	public Transform cachedTransform { get { return transform; } }
	public abstract float alpha { get; set; }

	public abstract void SetRect(float x, float y, float width, float height);

	public void SetAnchor(GameObject go) { SetAnchor(go, 0, 0, 0, 0); }
	public void SetAnchor(Transform t) { SetAnchor(t != null ? t.gameObject : null, 0, 0, 0, 0); }

	// Anchoring is applied once: the rect takes the target's rect (a widget's, else the view's) moved out by the offsets.
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		if (go == null) return;
		UIWidget target = go.GetComponent<UIWidget>();
		Vector3[] c = target != null ? target.worldCorners : null;
		if (c == null)
		{
			Vector2 size = UIPanel.ViewSize(go);
			c = new Vector3[] { go.transform.TransformPoint(new Vector3(-size.x * 0.5f, -size.y * 0.5f, 0f)), Vector3.zero, go.transform.TransformPoint(new Vector3(size.x * 0.5f, size.y * 0.5f, 0f)) };
		}
		Transform space = this is UIPanel ? transform : transform.parent;
		Vector3 bl = space != null ? space.InverseTransformPoint(c[0]) : c[0];
		Vector3 tr = space != null ? space.InverseTransformPoint(c[2]) : c[2];
		SetRect(bl.x + left, bl.y + bottom, tr.x + right - bl.x - left, tr.y + top - bl.y - bottom);
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	/// <summary>
	/// These are plain fields with no lower bound; NGUI's width and height setters keep a widget at
	/// least minWidth by minHeight.
	/// </summary>
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;
	public bool autoResizeBoxCollider;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width, y0 = -po.y * height, x1 = x0 + width, y1 = y0 + height;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	public void SetDimensions(int w, int h) { width = w; height = h; if (autoResizeBoxCollider) ResizeCollider(); }

	public override void SetRect(float x, float y, float w, float h)
	{
		Vector2 po = pivotOffset;
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Floor(x + w * po.x + 0.5f), Mathf.Floor(y + h * po.y + 0.5f), pos.z);
		SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
	}

	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector2 po = pivotOffset;
		box.center = new Vector3((0.5f - po.x) * width, (0.5f - po.y) * height, box.center.z);
		box.size = new Vector3(width, height, box.size.z);
	}

	/// <summary>
	/// Only the local position is rounded, and this stub's UISprite has no override. NGUI's
	/// UISprite also resizes a valid simple sprite to its sprite's pixel size, so frames snapped by
	/// UISpriteAnimation keep their size here.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}

	public void SetDirty() { } // nothing is drawn here, so there is no geometry to rebuild
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	public string text = "";
	public int fontSize = 16;
	public NGUIText.Alignment alignment;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public Color effectColor = Color.black;
	public UIFont bitmapFont;
	public Font trueTypeFont;
	public Overflow overflowMethod;
	public bool supportEncoding = true;

	static float GlyphWidth(char c, int size) { return c < 0x2000 ? size * 0.5f : size; }

	// Glyphs are taken as half the font size wide (full size for CJK), lines as the font size high.
	public Vector2 printedSize
	{
		get
		{
			string[] lines = (text ?? "").Split('\n');
			float w = 0f;
			foreach (string line in lines)
			{
				float lw = 0f;
				foreach (char c in line) lw += GlyphWidth(c, fontSize);
				w = Mathf.Max(w, lw);
			}
			return new Vector2(w, lines.Length * fontSize);
		}
	}

	public void AssumeNaturalSize()
	{
		Vector2 s = printedSize;
		width = Mathf.CeilToInt(s.x);
		height = Mathf.CeilToInt(s.y);
	}

	/// <summary>
	/// A line breaks wherever the next glyph would pass width, even mid-word, and markup tags count
	/// as glyphs; NGUI breaks at word boundaries where it can and skips encoding tags when
	/// supportEncoding is set.
	/// </summary>
	public bool Wrap(string text, out string final)
	{
		StringBuilder sb = new StringBuilder();
		int maxLines = Mathf.Max(1, height / Mathf.Max(1, fontSize)), lines = 1;
		float x = 0f;
		foreach (char c in text)
		{
			float gw = GlyphWidth(c, fontSize);
			if (c == '\n' || x + gw > width)
			{
				if (++lines > maxLines) { final = sb.ToString(); return false; }
				sb.Append('\n');
				x = 0f;
				if (c == '\n') continue;
			}
			sb.Append(c);
			x += gw;
		}
		final = sb.ToString();
		return true;
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Type type;
	public Flip flip;
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	public bool isValid { get { return GetAtlasSprite() != null; } }
	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	float mAlpha = 1f;
	Vector2 mClipOffset;
	public int depth;
	public UIDrawCall.Clipping clipping;
	public Vector4 baseClipRegion;
	public OnClippingMoved onClipMove;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { if (mClipOffset != value) { mClipOffset = value; if (onClipMove != null) onClipMove(this); } }
	}

	/// <summary>
	/// The base region and clip offset are added even when clipping is None, whereas NGUI then
	/// centres the region on the panel's origin.
	/// </summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, size.x, size.y);
		}
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	public Vector2 GetViewSize()
	{
		return clipping != UIDrawCall.Clipping.None ? new Vector2(baseClipRegion.z, baseClipRegion.w) : ViewSize(gameObject);
	}

	internal static Vector2 ViewSize(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		float h = root != null ? root.activeHeight : Screen.height;
		return new Vector2(Screen.height > 0 ? h * Screen.width / Screen.height : Screen.width, h);
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f, x1 = x0 + cr.z, y1 = y0 + cr.w;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	public override void SetRect(float x, float y, float width, float height)
	{
		baseClipRegion = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
	/// <summary>
	/// This is always manualHeight, whereas NGUI's value depends on the root's scaling style and
	/// the screen.
	/// </summary>
	public int activeHeight { get { return manualHeight; } }
}

public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;

	void OnEnable() { LateUpdate(); }

	void LateUpdate()
	{
		UIRect r = GetComponent<UIRect>();
		if (r != null) r.alpha = alpha;
	}
}

public class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;

	void OnEnable() { LateUpdate(); }

	void LateUpdate()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = color;
	}
}

public class TypewriterEffect : MonoBehaviour
{
	const int charsPerSecond = 20;

	UILabel mLabel;
	string mFullText = "";
	int mCurrentOffset;
	float mNextChar;
	bool mReset = true;
	bool mActive;

	void OnEnable() { mReset = true; mActive = true; }

	public void ResetToBeginning()
	{
		Finish();
		mReset = true;
		mActive = true;
		Update();
	}

	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		if (!mReset)
		{
			mCurrentOffset = mFullText.Length;
			mLabel.text = mFullText;
		}
	}

	void Update()
	{
		if (!mActive) return;
		if (mReset)
		{
			mReset = false;
			mCurrentOffset = 0;
			mLabel = GetComponent<UILabel>();
			mFullText = mLabel.text ?? "";
			mNextChar = RealTime.time;
		}
		// Each step reveals one character, markup tags included; NGUI's typewriter steps over an
		// encoding tag as a whole.
		while (mCurrentOffset < mFullText.Length && mNextChar <= RealTime.time)
		{
			++mCurrentOffset;
			mNextChar += 1f / charsPerSecond;
		}
		mLabel.text = mFullText.Substring(0, mCurrentOffset);
		// NGUI's typewriter runs its onFinished delegates here; this stub has none.
		if (mCurrentOffset >= mFullText.Length) mActive = false;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	public string value
	{
		set
		{
			UILabel lbl = GetComponent<UILabel>();
			if (lbl != null) { lbl.text = value; return; }
			UISprite sp = GetComponent<UISprite>();
			if (sp != null) sp.spriteName = value;
		}
	}

	void OnEnable() { if (mStarted) OnLocalize(); }
	void Start() { mStarted = true; OnLocalize(); }

	// There is no localization table here, so the key itself is shown.
	protected virtual void OnLocalize() { if (!string.IsNullOrEmpty(key)) value = key; }
}

public class UISpriteAnimation : MonoBehaviour
{
	protected int mFPS = 30;
	protected string mPrefix = "";
	protected bool mLoop = true;
	protected bool mSnap = true;
	protected UISprite mSprite;
	protected float mDelta;
	protected int mIndex;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }
	public bool loop { get { return mLoop; } set { mLoop = value; } }

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update()
	{
		if (mActive && mSpriteNames.Count > 1 && mFPS > 0)
		{
			mDelta += RealTime.deltaTime;
			float rate = 1f / mFPS;
			if (rate < mDelta)
			{
				mDelta = rate > 0f ? mDelta - rate : 0f;
				if (++mIndex >= mSpriteNames.Count) { mIndex = 0; mActive = mLoop; }
				if (mActive) { mSprite.spriteName = mSpriteNames[mIndex]; if (mSnap) mSprite.MakePixelPerfect(); }
			}
		}
	}

	void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData sd in mSprite.atlas.spriteList)
			if (string.IsNullOrEmpty(mPrefix) || sd.name.StartsWith(mPrefix)) mSpriteNames.Add(sd.name);
		mSpriteNames.Sort();
	}
}
