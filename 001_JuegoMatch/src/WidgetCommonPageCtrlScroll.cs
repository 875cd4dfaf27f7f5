/*
 * Lays out a horizontally scrolling grid of widgets, two rows per column and two columns per page,
 * and keeps a left/right arrow in step with the scroll offset. Create reuses a child of the same
 * name under the parent or instantiates the prefab, then runs Init. Init clones blank column
 * holders, instantiates one prefab per item under the first blank, hands each item to the caller's
 * delegate, sizes the drag collider and adds the arrow. Everything Init adds is tracked so a later
 * Create on the same parent removes it first. The arrow is refreshed after SetCurrentPage, every
 * frame of a drag, and when the scroll view stops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;

// ページコントロール
public class WidgetCommonPageCtrlScroll : MonoBehaviour
{
    /// <summary>
    /// Read once by Init; widgetCount drives the number of instances, blank columns, pages and the
    /// collider width.
    /// </summary>
    public class Options
    {
        public GameObject prefab = null;
        public int widgetCount = 0;
        /// <summary>
        /// Called once per widget in index order, right after it is placed, with param passed
        /// through unchanged.
        /// </summary>
        public SetupWidget setupWidget = null;
        public object param = null;
        /// <summary>
        /// Copied to the scroll view's enabled flag, so false blocks scrolling but the widgets are
        /// still built.
        /// </summary>
        public bool isEnabled = true;
    }

    public delegate void SetupWidget(int index, GameObject goWidget, object param);

    //-------------------------------------------------------
    // 定数
    private const float WIDGET_COMMON_ARROW_Y = 64.0f;

    // Widget初期位置
    private const float WIDGET_START_X = -155.0f;
	private const float WIDGET_START_Y = 138.5f;

	// Widgetの大きさ
    private const float WIDGET_WIDTH = 308.0f;
    /// <summary>
    /// Negative so the second row (n = 1) sits below the first, at y = -327.
    /// </summary>
    private const float WIDGET_HEIGHT = -327.0f;

    // 1ページに表示するWidgetの縦横数
    private const int WIDGET_NUM_WIDTH_BY_PAGE = 2;
    private const int WIDGET_NUM_HEIGHT_BY_PAGE = 2;
    /// <summary>
    /// Four widgets per page; maxPage is the widget count divided by this, rounded up.
    /// </summary>
    private const int WIDGET_NUM_BY_PAGE = WIDGET_NUM_WIDTH_BY_PAGE * WIDGET_NUM_HEIGHT_BY_PAGE;

    // 矢印切替の余白
    private const float ARROW_SWITCH_MARGIN = WIDGET_WIDTH / 64.0f;

    //-------------------------------------------------------
    // 変数
    private int maxPage = 0;
    private WidgetCommonArrow widgetCommonArrow = null;
    private Transform trScrollView = null;
    private UIScrollView scrollView = null;
    /// <summary>
    /// Scroll distance past which only the left arrow shows; stays 0 with fewer than three widgets
    /// because no index matches in Init.
    /// </summary>
    private float Xmax = 0.0f;
    /// <summary>
    /// The first column uses this object itself, later columns are clones of it, and every item
    /// widget is parented under it.
    /// </summary>
    public GameObject blank;
    // What Init added (blank clones, widgets, arrow), removed when Init runs again.
    private List<GameObject> added = new List<GameObject>();

    // コンストラクタ
    //========================================================================>
    public static WidgetCommonPageCtrlScroll Create(GameObject parent, Options options)
    {
        GameObject go = null;
        string name = typeof(WidgetCommonPageCtrlScroll).Name;

        // Reusing the existing child by name makes a second Create rebuild the same widget instead
        // of adding another.
        if ( parent.transform.FindChild(name) != null ){
            go = parent.transform.FindChild(name).gameObject;
        } else {

            GameObject goPrefab = BundleResource.Load<GameObject> ("Prefabs/SceneUI/Common/WidgetCommonPageCtrlScroll.prefab");
            go = NGUITools.AddChild (parent, goPrefab);
            go.name = name;
        }

        WidgetCommonPageCtrlScroll widget = go.GetComponent<WidgetCommonPageCtrlScroll> ();
        widget.Init (options);

        return widget;
    }


    /// <summary>
    /// Needs the prefab's ScrollView child with a UIScrollView and BoxCollider, and a Panel child
    /// under it.
    /// </summary>
    private void Init(Options options)
    {
        // Create on a parent that already holds the widget runs Init again: what the last Init added
        // goes first, at once, as the blank is cloned below and would carry the old widgets along.
        foreach (GameObject goAdded in added) {
            DestroyImmediate (goAdded);
        }
        added.Clear ();

        trScrollView = transform.FindChild("ScrollView");

        scrollView = trScrollView.gameObject.GetComponent<UIScrollView> ();
        scrollView.onStoppedMoving = this.onStoppedMoving;
        scrollView.enabled = options.isEnabled;
        {
            GameObject panel = trScrollView.FindChild ("Panel").gameObject;
            // Blank count is the number of widget columns (count / 2 rounded up) minus one, at
            // least one: 5 widgets give 3 columns and so 2 blanks, 0 widgets give 1.
            int page = Math.Max((options.widgetCount+(WIDGET_NUM_WIDTH_BY_PAGE-1))/WIDGET_NUM_WIDTH_BY_PAGE - 1,1);
            for (int i = 0; i < page; ++i) {
                // Works out to -1 + i * 308, so blanks sit one widget width apart: -1, 307, 615.
                float x = WIDGET_START_X + i * WIDGET_WIDTH + 154.0f;
	            float y = WIDGET_START_Y;
                // Index 0 is the serialized blank itself, so only clones (i > 0) are tracked for
                // removal.
                GameObject goDummy = (i == 0) ? blank : NGUITools.AddChild( panel, blank );
                //先頭にダミーを表示
                goDummy.transform.localPosition = new Vector3( x, y, 0 );
                goDummy.name = string.Format ("blank_{0:D3}", i);
                if ( i > 0 )
                    added.Add (goDummy);
            }
        }

        Xmax = 0.0f;
        for (int i = 0; i < options.widgetCount; ++i) {
            // Items fill a column top to bottom before moving right: i = 3 gives column 1, row 1,
            // so x = 308 - 154 = 154 and y = -327 relative to the first blank.
            int page = i / WIDGET_NUM_WIDTH_BY_PAGE;
            int n = i % WIDGET_NUM_WIDTH_BY_PAGE;
            float x = (page) * WIDGET_WIDTH - 154.0f;
            float y = n * WIDGET_HEIGHT;
            GameObject go = NGUITools.AddChild ( blank, options.prefab );
            go.transform.localPosition = new Vector3( x, y, 0 );
            go.name = string.Format ("{0}_{1:D3}", options.prefab.name, i);
            added.Add (go);
            options.setupWidget ( i, go, options.param );
            // Takes the x of index widgetCount - 3; with 5 widgets that is index 2 in column 1, so
            // Xmax = 154.
            if ( i == options.widgetCount - WIDGET_NUM_WIDTH_BY_PAGE -1 ) {
                Xmax = x;
            }

        }
        // Rounded up: 5 widgets give 2 pages, 4 give 1, 0 give 0.
        maxPage = (options.widgetCount+(WIDGET_NUM_BY_PAGE-1))/(WIDGET_NUM_BY_PAGE);

        //Widgetが横1Widget以下時も2Widgetあるように伸縮処理
        int blankColmNum = Math.Max ((options.widgetCount+(WIDGET_NUM_WIDTH_BY_PAGE-1))/WIDGET_NUM_WIDTH_BY_PAGE, 2);
        BoxCollider col = trScrollView.GetComponent<BoxCollider> ();
        Vector3 colSize = col.size;
        // One column wider than the content: 3 columns give 4 * 308 = 1232, 2 columns give 924.
        colSize.x = (blankColmNum + 1) *WIDGET_WIDTH;
        col.size = colSize;

        Vector3 colCenter = col.center;
        // Shifts the collider right by half of each column beyond two: 3 columns give a center of
        // 154, 2 give 0.
        colCenter.x = ((blankColmNum-2) * WIDGET_WIDTH)/2.0f;
        col.center = colCenter;

        widgetCommonArrow = WidgetCommonArrow.Create (gameObject, WidgetCommonArrow.Disp.None);
        // Tracked with the widgets so a re-run of Init does not leave a second arrow.
        added.Add (widgetCommonArrow.gameObject);
        widgetCommonArrow.transform.localPosition = new Vector2 (0, WIDGET_COMMON_ARROW_Y);
        // Raises the arrow's panel depth by 3 over the value it was created with.
        widgetCommonArrow.SetUIPanelDepth (widgetCommonArrow.GetUIPanelDepth () + 3);

        UpdateArrow ();
    }

    //========================================================================>
    // スクロール処理

    // 矢印更新
    private void UpdateArrow()
    {
        UpdateArrow (trScrollView.localPosition.x );
    }
    private void UpdateArrow( float x )
    {
        // The content moves left as the view scrolls, so the offset is negated to get a positive
        // scroll distance.
        x = -x;

        // One page or none shows no arrow; otherwise within 308 / 64 = 4.8125 of the start only
        // the right arrow shows, beyond Xmax minus that margin only the left one, and both in
        // between.
        if ( maxPage <= 1 )
            widgetCommonArrow.SetDisp (WidgetCommonArrow.Disp.None);
        else if ( x < ARROW_SWITCH_MARGIN)
            widgetCommonArrow.SetDisp (WidgetCommonArrow.Disp.Right);
        else if ( x > Xmax - ARROW_SWITCH_MARGIN	)
            widgetCommonArrow.SetDisp (WidgetCommonArrow.Disp.Left);
        else
            widgetCommonArrow.SetDisp (WidgetCommonArrow.Disp.Both);
    }

    //指定ページに移動(1page以上)
    public void SetCurrentPage(int no)
    {
        // Pages outside 0 .. maxPage - 1 are ignored, so with no widgets every call returns here.
        if (no < 0)
            return;
        if (no >= maxPage)
            return;
        Vector3 pos = trScrollView.localPosition;
        // Offset is -(page * 2 * 308), so page 1 gives -616.
        pos.x = -(no * WIDGET_NUM_WIDTH_BY_PAGE) * WIDGET_WIDTH;
        trScrollView.localPosition = pos;
        UpdateArrow ();
    }

    // スクロール停止コールバック
    private void onStoppedMoving()
    {
        UpdateArrow ();
    }

    private void Update()
    {
        // Refreshing each frame during a drag keeps the arrow current mid-gesture; onStoppedMoving
        // covers the final resting offset.
        if ( scrollView.isDragging) {
            UpdateArrow ();
        }
    }
}
