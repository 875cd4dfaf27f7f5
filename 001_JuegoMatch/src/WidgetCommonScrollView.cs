/*
 * Wraps an InfiniteScrollView with a scroll bar. Create instantiates this prefab under a
 * WidgetCommonScrollViewHelper's object and nests the InfiniteScrollView prefab under it. It takes
 * the item size from the item prefab's UIWidget when one loads, otherwise from the helper. Init
 * then builds the list 720 wide and sizes and places the scroll bar before handing it to the list.
 * Static helpers tune an NGUI scroll view's movement and classify a drag delta; the other instance
 * methods forward scroll positions to the list or toggle its input components.
 */
using UnityEngine;
using Torravan;


public class WidgetCommonScrollView : MonoBehaviour {
    public struct Options {
        public int NumItems;
        public InfiniteScrollView.OnLoadItemDelegate OnLoadItem;
        public InfiniteScrollView.OnUnloadItemDelegate OnUnloadItem;
        public float viewArea;		//バッファサイズ指定（デフォルト値2000）
        /// <summary>
        /// The item prefab; when set, its widget gives the item size instead of the helper.
        /// </summary>
        public string WidgetPrefabPath;
        /// <summary>
        /// The item the view starts scrolled to.
        /// </summary>
        public int inStartIndex;
    }

    public enum Direction{
        None,
        Vertical,
        Horizontal
    }

    // バッファサイズ指定（デフォルト値2000）
    public const float maxViewArea     = 100000;
    public const float defaultViewArea = 2000;

    //-------------------------------------------------------
    // 定数
    private const float SCROLL_WIDTH = 720.0f;

    //-------------------------------------------
    // 変数
    private InfiniteScrollView infiniteScrollView = null;


    public static WidgetCommonScrollView Create( WidgetCommonScrollViewHelper parent, WidgetCommonScrollView.Options options ){
        GameObject goPrefab = BundleResource.Load<GameObject> ("Init/Prefabs/SceneUI/Common/WidgetCommonScrollView.prefab");
        GameObject go = NGUITools.AddChild ( parent.gameObject, goPrefab);
        go.name = typeof(WidgetCommonScrollView).Name;
        WidgetCommonScrollView widget = go.GetComponent<WidgetCommonScrollView> ();

        GameObject goPrefab2 = BundleResource.Load<GameObject> ("Common/InfiniteScrollView/InfiniteScrollView.prefab");
        GameObject go2 = NGUITools.AddChild (go, goPrefab2);
        go2.name = "InfiniteScrollView";

        // Falls back to the helper's widgetWidth and widgetHeight when the path is empty, the
        // prefab does not load, or it has no UIWidget.
        GameObject itemPrefab = string.IsNullOrEmpty(options.WidgetPrefabPath) ? null : BundleResource.Load<GameObject>(options.WidgetPrefabPath);
        UIWidget itemWidget = itemPrefab != null ? itemPrefab.GetComponent<UIWidget>() : null;
        widget.Init ( options, itemWidget != null ? itemWidget.width : parent.widgetWidth, itemWidget != null ? itemWidget.height : parent.widgetHeight, parent.scrollViewHeight,parent.xOffset);
        // Index 0 is the default start, so the list is repositioned only for a later item.
        if (options.inStartIndex > 0)
        {
            widget.infiniteScrollView.SetCurrentScrollPosition(options.inStartIndex, 0);
        }

        return widget;
    }

    private void Init( Options options , float widgetWidth ,float widgetHeight , float scrollViewHeight ,float xOffset ){

        // Both item sizes must be positive; the assertion reports otherwise.
        DebugUtils.Assert (widgetHeight > 0 && widgetWidth > 0, string.Empty, DebugUtils.Hockey.SEND_ALWAYS);

        // Relies on Create having added the child named InfiniteScrollView before this call.
        GameObject go = transform.FindChild ("InfiniteScrollView").gameObject;

        Vector3 widgetSize = new Vector3(widgetWidth,widgetHeight,0);
        Vector3 scrollSize = new Vector3 ( SCROLL_WIDTH,scrollViewHeight,0);
        Vector3 scrollPos = new Vector3(xOffset , 0, 0);

        this.infiniteScrollView = InfiniteScrollView.Create (
            go,
            options.NumItems,
            widgetSize,
            scrollSize,
            scrollPos,
            options.viewArea,
            options.OnLoadItem,
            options.OnUnloadItem
        );

        Transform scrollBar = transform.FindChild("ScrollBar");
        UIScrollBar sb = scrollBar.GetComponent<UIScrollBar>();
        UIWidget foreground = scrollBar.FindChild("Foreground").GetComponent<UIWidget>();
        UIWidget background = scrollBar.FindChild("Background").GetComponent<UIWidget>();
         
        // Bar parts follow the view height: 600 gives a background of 570 and a foreground of 595.
        background.height = (int)(scrollViewHeight -30);
        foreground.height = (int)(scrollViewHeight - 5);
        float scrollBarMarginFromRight = 8;

        // Right edge of the 720-wide view less half the foreground width, plus 8: a foreground 10
        // wide gives x = 360 - 5 + 8 = 363.
        scrollBar.localPosition = new Vector2(  (SCROLL_WIDTH / 2 ) - (foreground.width /2 )  + scrollBarMarginFromRight, 0);
        // Drops the change handlers the bar already had before the list is given it.
        sb.onChange.Clear ();
        this.infiniteScrollView.SetScrollBar(sb);
    }


    public  InfiniteScrollView GetInfinitScrollView(){
        return infiniteScrollView;
    }


    /// <summary>
    /// Same height rule as in Init, used by AdjustMovement.
    /// </summary>
    private static void AdjustScrollBar( Transform scrollBar ,float scrollViewHeight )
    {
        UIWidget foreground = scrollBar.FindChild("Foreground").GetComponent<UIWidget>();
        UIWidget background = scrollBar.FindChild("Background").GetComponent<UIWidget>();

        background.height = (int)(scrollViewHeight -30);
        foreground.height = (int)(scrollViewHeight - 5);
    }

    /// <summary>
    /// Adjust scrollview's movement
    /// </summary>
    /// <param name="scrollView">Scroll view.</param>
    public static void AdjustMovement(UIScrollView scrollView) {
        // Without a UIPanel on the scroll view nothing is changed.
        var panel = scrollView.GetComponent<UIPanel>();
        if ( panel == null )
            return;

        Vector2 vsize = panel.GetViewSize();

        scrollView.dampenStrength = 2.0f;
        scrollView.momentumAmount = 20f;

        // Uses the vertical scroll bar assigned to the view and resizes its parts to the panel's
        // visible height.
        AdjustScrollBar(scrollView.verticalScrollBar.transform,vsize.y);
    }

    public static Direction ToDirection( Vector2 delta ){
        // Equal components, including a zero delta, give None; (3, -3) is not equal, so it falls
        // through.
        if (delta.x == delta.y)
            return Direction.None;

        // A tie in magnitude counts as Horizontal, so (3, -3) gives Horizontal.
        if (Mathf.Abs (delta.x) < Mathf.Abs (delta.y))
            return Direction.Vertical;

        return Direction.Horizontal;
    }



    // スクロール操作の有効無効
    public void SetEnabledScroll(bool enabled)
    {
        Transform scrollBar = transform.FindChild ("ScrollBar");
        var sb = scrollBar.GetComponent<UIScrollBar>();
        // Only the scroll bar component is toggled; dragging the list itself is handled by
        // SetDragScrollViewEnabled.
        sb.enabled = enabled;
    }

    //UIDragScrollViewをスクロールさせないようにする
    public void SetDragScrollViewEnabled( bool enabled ){
        // Passing true includes inactive children, so hidden items are switched as well.
        UIDragScrollView[] views = infiniteScrollView.transform.GetComponentsInChildren<UIDragScrollView>(true);
        foreach( UIDragScrollView v in views){
            v.enabled = enabled;
        }
    }


    /// <summary>
    /// 特定の位置に移動
    /// </summary>
    /// <param name="pos"></param>
    public void SetCurrentScrollPosition( Vector3 pos)
    {
        this.infiniteScrollView.SetCurrentScrollPosition(pos);
    }

    //現在のスクロール位置の取得
    public Vector3 GetCurrentScrollPosition()
    {
        return this.infiniteScrollView.GetCurrentScrollPosition();
    }
}
