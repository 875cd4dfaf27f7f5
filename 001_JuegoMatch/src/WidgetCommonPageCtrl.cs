/*
 * Lays out a fixed number of widgets in two-by-two pages placed side by side on one panel and
 * pages through them with horizontal swipes. Setup instantiates each widget, hands it to the
 * caller's setupWidget callback and counts the pages. CallbackSwipe stores each swipe from the
 * swipe area, and Update consumes it. Update tweens the panel one page width, shows the mask and
 * stays in MoveCategoryArea until the tween's completion calls MovedPanel. SetCurrentPage jumps to
 * a page without animation.
 */
using UnityEngine;
using Torravan;

public class WidgetCommonPageCtrl : MonoBehaviour
{
	public class Options
	{
		public GameObject prefab;

		public int widgetCount;

		public WidgetCommonPageCtrl.SetupWidget setupWidget;

		public object param;
	}

	/// <summary>
	/// Init drops swipes until Setup finishes, Normal acts on one stored swipe per frame, and
	/// MoveCategoryArea ignores input while the panel slides.
	/// </summary>
	private enum Mode
	{
		Init,
		Normal,
		MoveCategoryArea
	}

	private const float WIDGET_START_X = -155f;

	private const float WIDGET_START_Y = 138.5f;

	private const float WIDGET_WIDTH = 308f;

	/// <summary>
	/// Negative so each further row goes downward.
	/// </summary>
	private const float WIDGET_HEIGHT = -327f;

	private const int WIDGET_NUM_WIDTH_BY_PAGE = 2;

	private const int WIDGET_NUM_HEIGHT_BY_PAGE = 2;

	private const int WIDGET_NUM_BY_PAGE = 4;

	private const float CATEGORY_MOVE_SEC = 0.3f;

	/// <summary>
	/// One page width, equal to two widget columns of 308.
	/// </summary>
	private const float pageMoveOfs = 616f;

	public bool bDoNotMove;

	public GameObject maskObject;

	private int maxPage;

	private int nowPage;

	private WidgetCommonArrow widgetCommonArrow;

	private WidgetCommonPageCtrl.Mode mode;

	private GameObject pagePanel;

	private WidgetCommonPageCtrl.Options options;

	private WidgetCommonPageCtrlSwipeArea swipeArea;

	private NGUIDetectSwipe.Direction swipeDir;

	private Vector3 originalLocalPosition;

	public delegate void SetupWidget(int index, GameObject goWidget, object param);

	public void Setup(WidgetCommonPageCtrl.Options _options)
	{
		this.options = _options;
		this.pagePanel = base.transform.FindChild("Panel").gameObject;
		this.originalLocalPosition = this.pagePanel.transform.localPosition;
		this.swipeArea = base.transform.FindChild("SwipeArea").GetComponent<WidgetCommonPageCtrlSwipeArea>();
		this.swipeArea.callbackSwipe = new WidgetCommonPageCtrlSwipeArea.CallbackSwipe(this.CallbackSwipe);
		this.bDoNotMove = false;
		for (int i = 0; i < this.options.widgetCount; i++)
		{
			// Pages continue the column count. Index 5 is on page 1, column 2*1 + 1 = 3, row (5 %
			// 4) / 2 = 0, so it sits at x = -155 + 3*308 = 769, y = 138.5. Index 2 is column 0,
			// row 1, y = 138.5 - 327 = -188.5.
			int column = i / WidgetCommonPageCtrl.WIDGET_NUM_BY_PAGE * WidgetCommonPageCtrl.WIDGET_NUM_WIDTH_BY_PAGE + i % WidgetCommonPageCtrl.WIDGET_NUM_WIDTH_BY_PAGE;
			int row = i % WidgetCommonPageCtrl.WIDGET_NUM_BY_PAGE / WidgetCommonPageCtrl.WIDGET_NUM_WIDTH_BY_PAGE;
			float x = WidgetCommonPageCtrl.WIDGET_START_X + (float)column * WidgetCommonPageCtrl.WIDGET_WIDTH;
			float y = WidgetCommonPageCtrl.WIDGET_START_Y + (float)row * WidgetCommonPageCtrl.WIDGET_HEIGHT;
			GameObject gameObject = NGUITools.AddChild(this.pagePanel, this.options.prefab);
			gameObject.transform.localPosition = new Vector3(x, y, 0f);
			// Index 7 gets the suffix _007.
			gameObject.name = string.Format("{0}_{1:D3}", this.options.prefab.name, i);
			// Called with no null check, so setupWidget must be set.
			this.options.setupWidget(i, gameObject, this.options.param);
		}
		// Ceiling division: 5 widgets give (5 + 3) / 4 = 2 pages, and 0 widgets give 0 pages, for
		// which UpdateArrow shows no arrow.
		this.maxPage = (this.options.widgetCount + WidgetCommonPageCtrl.WIDGET_NUM_BY_PAGE - 1) / WidgetCommonPageCtrl.WIDGET_NUM_BY_PAGE;
		this.nowPage = 0;
		this.widgetCommonArrow = WidgetCommonArrow.Create(base.gameObject, WidgetCommonArrow.Disp.None);
		this.UpdateArrow();
		this.mode = WidgetCommonPageCtrl.Mode.Normal;
	}

	/// <summary>
	/// iTween calls this by name through oncomplete, so renaming it would stop the return to
	/// Normal.
	/// </summary>
	private void MovedPanel()
	{
		this.MaskEnabled(false);
		this.mode = WidgetCommonPageCtrl.Mode.Normal;
	}

	private void Update()
	{
		switch (this.mode)
		{
		case WidgetCommonPageCtrl.Mode.Init:
			this.swipeDir = NGUIDetectSwipe.Direction.None;
			break;
		case WidgetCommonPageCtrl.Mode.Normal:
			switch (this.swipeDir)
			{
			case NGUIDetectSwipe.Direction.Left:
				// A left swipe slides the panel left to reveal the next page, and only when one
				// exists.
				if (this.nowPage < this.maxPage - 1)
				{
					iTween.MoveTo(this.pagePanel, iTween.Hash(new object[]
					{
						"x",
						this.pagePanel.transform.localPosition.x - WidgetCommonPageCtrl.pageMoveOfs,
						"y",
						this.pagePanel.transform.localPosition.y,
						"islocal",
						true,
						"time",
						WidgetCommonPageCtrl.CATEGORY_MOVE_SEC,
						"oncomplete",
						"MovedPanel",
						"oncompletetarget",
						base.gameObject
					}));
					this.nowPage++;
					this.MaskEnabled(true);
					this.UpdateArrow();
					SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Swipe);
					this.mode = WidgetCommonPageCtrl.Mode.MoveCategoryArea;
				}
				break;
			case NGUIDetectSwipe.Direction.Right:
				if (this.nowPage > 0)
				{
					iTween.MoveTo(this.pagePanel, iTween.Hash(new object[]
					{
						"x",
						this.pagePanel.transform.localPosition.x + WidgetCommonPageCtrl.pageMoveOfs,
						"y",
						this.pagePanel.transform.localPosition.y,
						"islocal",
						true,
						"time",
						WidgetCommonPageCtrl.CATEGORY_MOVE_SEC,
						"oncomplete",
						"MovedPanel",
						"oncompletetarget",
						base.gameObject
					}));
					this.nowPage--;
					this.MaskEnabled(true);
					this.UpdateArrow();
					SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Swipe);
					this.mode = WidgetCommonPageCtrl.Mode.MoveCategoryArea;
				}
				break;
			}
			// Cleared only in Normal; a swipe recorded during MoveCategoryArea is kept and handled
			// once MovedPanel restores Normal.
			this.swipeDir = NGUIDetectSwipe.Direction.None;
			break;
		case WidgetCommonPageCtrl.Mode.MoveCategoryArea:
			break;
		}
	}

	private void CallbackSwipe(NGUIDetectSwipe.Direction dir, Vector3 delta)
	{
		// While bDoNotMove is set, swipes are not recorded at all.
		if (!this.bDoNotMove)
		{
			this.swipeDir = dir;
		}
	}

	/// <summary>
	/// Arrows point toward the remaining pages: the first page shows Right, the last shows Left,
	/// pages between show Both, and one page or none shows nothing.
	/// </summary>
	private void UpdateArrow()
	{
		if (this.maxPage <= 1)
		{
			this.widgetCommonArrow.SetDisp(WidgetCommonArrow.Disp.None);
		}
		else if (this.nowPage <= 0)
		{
			this.widgetCommonArrow.SetDisp(WidgetCommonArrow.Disp.Right);
		}
		else if (this.nowPage >= this.maxPage - 1)
		{
			this.widgetCommonArrow.SetDisp(WidgetCommonArrow.Disp.Left);
		}
		else
		{
			this.widgetCommonArrow.SetDisp(WidgetCommonArrow.Disp.Both);
		}
	}

	public void OnSelect()
	{
	}

	/// <summary>
	/// While the mask is shown, the current SwipeFooter, if any, is disabled, and it is re-enabled
	/// when the mask hides; with no maskObject, neither happens.
	/// </summary>
	public void MaskEnabled(bool sw)
	{
		if (this.maskObject == null)
		{
			return;
		}
		this.maskObject.SetActive(sw);
		if (SwipeFooter.current != null)
		{
			SwipeFooter.current.SetEnabled(!sw);
		}
	}

	public void SetCurrentPage(int no)
	{
		// An unchanged or out-of-range page number is ignored, and the mode is never changed here.
		if (this.nowPage == no)
		{
			return;
		}
		if (no < 0)
		{
			return;
		}
		if (no >= this.maxPage)
		{
			return;
		}
		Vector3 localPosition = this.pagePanel.transform.localPosition;
		// Computed from the position saved in Setup rather than the current one: page 2 sets x to
		// the original x minus 1232.
		localPosition.x = this.originalLocalPosition.x - WidgetCommonPageCtrl.pageMoveOfs * (float)no;
		this.pagePanel.transform.localPosition = localPosition;
		this.nowPage = no;
		this.UpdateArrow();
	}
}
