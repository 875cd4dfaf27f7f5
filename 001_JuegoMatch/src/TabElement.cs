/*
 * Drives one tab button built from a "Texture" UISprite child, a "Label" UILabel child and a
 * UIPanel on the same object. Start applies the serialized size, reapplies the label's text and
 * colour and the panel depth, then hooks the texture's release event. On release, the stored
 * callback receives the object's name and tabIndex. SetEnabled picks one of four sliced sprites
 * from the enabled state and whether SetMiddleTab was called.
 */
using UnityEngine;

public class TabElement : MonoBehaviour
{
	public delegate void TappedTab(string tabName, int tabIndex);

	private TappedTab tabCallback;

	enum TabsImages
	{
		Common_Tab01_Scl9,
		Common_Tab04_Scl9,
		Common_Tab06_Scl9,
		Common_Tab02_Scl9
	}

	public int tabIndex;

	[SerializeField]
	private Color _tabColor = Color.white;

	[SerializeField]
	private Vector2 tabSize = new Vector2(60, 120);

	public Color tabColor
	{
		get
		{
			return _tabColor;
		}
		set
		{
			_tabColor = value;
		}
	}

	/// <summary>
	/// The setter resizes the texture at once, truncating to whole pixels: 60.9 becomes 60.
	/// </summary>
	public Vector2 size
	{
		get
		{
			return tabSize;
		}
		set
		{
			tabSize = value;
			SetControlSize();
		}
	}

	private void SetControlSize()
	{
		UISprite tabTexture = gameObject.transform.Find("Texture").GetComponent<UISprite>();
		tabTexture.width = (int)size.x;
		tabTexture.height = (int)size.y;
	}

	public void SetText(string text = "Tab")
	{
		UILabel pLabel = gameObject.transform.Find("Label").GetComponent<UILabel>();
		pLabel.text = text;
	}

	public void SetTexColor(Color color = default(Color))
	{
		UILabel pLabel = gameObject.transform.Find("Label").GetComponent<UILabel>();
		pLabel.color = color;
	}

	private void AddTabTrigger()
	{
		UIEventTrigger tabTrigger = gameObject.transform.Find("Texture").GetComponent<UIEventTrigger>();
		tabTrigger.onRelease.Add(new EventDelegate(TabCallback));
	}

	/// <summary>
	/// Only one callback is kept; a later call replaces the earlier one.
	/// </summary>
	public void AddTappingCallback(TappedTab tabCallback)
	{
		this.tabCallback = tabCallback;
	}

	/// <summary>
	/// Does nothing until a callback has been registered.
	/// </summary>
	void TabCallback()
	{
		if ( tabCallback != null )
		{
			tabCallback(gameObject.name, tabIndex);
		}
	}

	public void SetDrawingPriority(int priority = 3)
	{
		UIPanel mainPanel = gameObject.GetComponent<UIPanel>();
		mainPanel.depth = priority;
	}

	/// <summary>
	/// An end tab uses Tab06 when enabled and Tab02 when disabled. A middle tab uses Tab01 when
	/// enabled and Tab04 when disabled.
	/// </summary>
	public void SetEnabled(bool value, Vector4 border = default(Vector4))
	{
		var tabTexture = GetCurrentTexture();
		tabTexture.type = UIBasicSprite.Type.Sliced;

		if ( value && !isMiddleTab)
		{
			tabTexture.spriteName = TabsImages.Common_Tab06_Scl9.ToString();
		}
		else if (!value && !isMiddleTab)
		{
			tabTexture.spriteName = TabsImages.Common_Tab02_Scl9.ToString();
		}
		else if ( value )
		{
			tabTexture.spriteName = TabsImages.Common_Tab01_Scl9.ToString();
		}
		else
		{
			tabTexture.spriteName = TabsImages.Common_Tab04_Scl9.ToString();
		}
	}

	UISprite GetCurrentTexture()
	{
		return gameObject.transform.Find("Texture").GetComponent<UISprite>();
	}

	/// <summary>
	/// Sets the enabled end-tab sprite before Start runs.
	/// </summary>
	private void Awake()
	{
		GetCurrentTexture().spriteName = TabsImages.Common_Tab06_Scl9.ToString();
	}

	// Use this for initialization
	void Start()
	{
		SetControlSize();
		// Reads the label's current text and colour and writes them straight back.
		SetText(gameObject.transform.Find("Label").GetComponent<UILabel>().text);
		SetTexColor(gameObject.transform.Find("Label").GetComponent<UILabel>().color);

		SetDrawingPriority(gameObject.GetComponent<UIPanel>().depth);
		AddTabTrigger();
	}

	bool isMiddleTab = false;
	/// <summary>
	/// Also sets the flag that SetEnabled reads, so later calls use the middle-tab sprites.
	/// </summary>
	public void SetMiddleTab()
	{
		GetCurrentTexture().spriteName = TabsImages.Common_Tab01_Scl9.ToString();
		isMiddleTab = true;
	}

	/// <summary>
	/// Only the flip changes, so a later SetEnabled, which sets only spriteName, keeps it mirrored.
	/// </summary>
	public void RevertTab()
	{
		var tab = GetCurrentTexture();
		tab.flip = UIBasicSprite.Flip.Horizontally;
	}

	// Update is called once per frame
	void Update()
	{
	}
}
