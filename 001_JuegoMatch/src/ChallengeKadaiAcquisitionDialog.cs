/*
 * Builds a scrollable list dialog whose content is filled by a caller-supplied init callback, then
 * shows or hides the scroll bar depending on whether that content overflows the visible area.
 * InitParam.Create packs the settings and loads the custom prefab. Create attaches the component
 * and runs Init. Init lets the base dialog build the UI, finds the scroll view, bar and table,
 * raises their panel depths, calls callbackInit and then measures the result. UpdateScrollBar can
 * be called again after the content changes.
 */
using FOX3api;
using Torravan;

public class ChallengeKadaiAcquisitionDialog : DialogBase
{
  /// 初期化データ
  private InitParam _initParam = null;

  /// 初期化データ
  public class InitParam : DialogBase.InitParam
  {
    /// <summary>
    /// Called once from Init with the dialog so the caller can fill the table before the scroll bar
    /// is sized.
    /// </summary>
    public SimpleButtonBase.buttonCallBack callbackInit;

    //ダイアログの推奨サイズ.
    public static readonly UnityEngine.Vector2 defaultSize = new UnityEngine.Vector2(660f, 980f);

    /// <summary>
    /// Both callback and callback2 receive the same handler.
    /// </summary>
    public static InitParam Create(DialogBase.ButtonType buttonType, UnityEngine.Vector2 size, string title, string message, string buttonLeft, string buttonCenter, string buttonRight, SimpleButtonBase.buttonCallBack callback, SimpleButtonBase.buttonCallBack _callbackInit, string bodyName = "Normal")
    {
      InitParam initParam = new InitParam();
      initParam.buttonType = buttonType;
      initParam.size = size;
      initParam.title = title;
      initParam.message = message;
      initParam.buttonLeft = buttonLeft;
      initParam.buttonCenter = buttonCenter;
      initParam.buttonRight = buttonRight;
      initParam.callback = callback;
      initParam.callback2 = callback;
      initParam.bodyName = bodyName;
      initParam.customPrefab = BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/Common/Dialog/ChallengeKadaiAcquisitionDialog.prefab");
      initParam.callbackInit = _callbackInit;
      return initParam;
    }
  }

  /// <summary>
  /// These references stay null when the matching child objects are missing from the prefab, and
  /// UpdateScrollBar then does nothing.
  /// </summary>
  public UnityEngine.GameObject scrollObject = null;
  public UIScrollBar scrollBar = null;
  public UIScrollView scrollView = null;
  public UnityEngine.BoxCollider scrollCollider = null;
  public UnityEngine.Transform tableTrans = null;

  /// <summary>
  /// Adds the component to go and initialises it at once, so the dialog UI exists when Create
  /// returns.
  /// </summary>
  public static ChallengeKadaiAcquisitionDialog Create(UnityEngine.GameObject go, InitParam initParam)
  {
    var component = go.AddComponent<ChallengeKadaiAcquisitionDialog>();
    component.Init(initParam);
    return component;
  }

  /// <summary>
  /// The base Init has to run first because it creates `dialog`, which every lookup below depends
  /// on.
  /// </summary>
  private void Init(InitParam initParam)
  {
    _initParam = initParam;

    base.Init(initParam);

    UnityEngine.GameObject mainObj = dialog.gameObject;
    UIPanel basePanel = mainObj.GetComponent<UIPanel>();

    UnityEngine.Transform scrollTrans = mainObj.transform.FindChild("Dialog/Scroll");
    scrollCollider = scrollTrans.gameObject.GetComponent<UnityEngine.BoxCollider>();

    UnityEngine.Transform trans = scrollTrans.FindChild("ScrollView");
    if (trans != null)
    {
      scrollObject = trans.gameObject;

      scrollView = scrollObject.GetComponent<UIScrollView>();
      UIPanel scrollViewPanel = scrollObject.GetComponent<UIPanel>();
      if (scrollViewPanel != null)
      {
        // Set one above the dialog's own panel so the scroll view draws over the dialog body.
        scrollViewPanel.depth = (basePanel.depth + 1);
      }

      tableTrans = trans.FindChild("Table");
    }

    trans = scrollTrans.FindChild("ScrollBar");
    if (trans != null)
    {
      scrollBar = trans.gameObject.GetComponent<UIScrollBar>();
      UIPanel scrollBarPanel = trans.gameObject.GetComponent<UIPanel>();
      if (scrollBarPanel != null)
      {
        scrollBarPanel.depth = (basePanel.depth + 1);
      }
    }

    // This must happen before UpdateScrollBar, because the overflow check measures whatever
    // content the callback added to the table.
    if (_initParam.callbackInit != null)
    {
      _initParam.callbackInit(dialog);
    }

    UpdateScrollBar();
  }

  public override void Start()
  {
    base.Start();
  }

  /// <summary>
  /// Keeps the scroll view panel one level above the given depth, the same offset Init uses.
  /// </summary>
  public void SetPanelDepth(int depth)
  {
    basePanel.depth = depth;

    UIPanel scrollViewPanel = scrollObject.GetComponent<UIPanel>();
    scrollViewPanel.depth = (depth + 1);
  }

  /// <summary>
  /// Compares the size of the content with the clipped viewport along the scroll view's movement
  /// axis. Only Horizontal and Vertical movement are handled. Other modes leave everything as it
  /// is.
  /// </summary>
  public void UpdateScrollBar()
  {
    if (scrollView != null && scrollBar != null)
    {
      // Bounds of all widgets under the scroll view, measured in its own space.
      var bounds = NGUIMath.CalculateRelativeWidgetBounds(scrollView.transform, scrollView.transform);
      bool isSetHorizontalScrollBar = false;
      if (scrollView.horizontalScrollBar != null)
      {
        isSetHorizontalScrollBar = true;
      }

      // In NGUI, finalClipRegion holds the centre in x,y and the visible width and height in z,w.
      var clipRegion = scrollView.panel.finalClipRegion;
      bool showScrollBar = false;
      if (scrollView.movement == UIScrollView.Movement.Horizontal)
      {
        // For example, content 900 wide in a 600-wide clip region overflows and shows the bar.
        // Content 500 wide hides it.
        var boundsSizeX = bounds.size.x;
        if (boundsSizeX > clipRegion.z)
        {
          showScrollBar = true;
        }

        if (showScrollBar == true)
        {
          if (scrollBar != null)
            scrollBar.gameObject.SetActive(true);
          scrollView.horizontalScrollBar = scrollBar;
          scrollBar.alpha = 1f;
          // Scrollbars are recalculated and dragging on the scroll area is re-enabled only when no
          // horizontal bar had been attached before this call.
          if (!isSetHorizontalScrollBar)
          {
            scrollView.UpdateScrollbars(true);
            if (scrollCollider != null)
              scrollCollider.enabled = true;
          }
        }
        else
        {
          // When the content fits, the bar is hidden and detached, and the scroll area collider is
          // turned off. Drag handlers on the table rows are also disabled, so the content cannot
          // be dragged.
          scrollBar.alpha = 0f;
          if (scrollBar != null)
            scrollBar.gameObject.SetActive(false);
          scrollView.horizontalScrollBar = null;
          if (scrollCollider != null)
            scrollCollider.enabled = false;
          UIDragScrollView[] dragScrollViews = tableTrans.GetComponentsInChildren<UIDragScrollView>();
          if (dragScrollViews != null && dragScrollViews.Length > 0)
          {
            for (int i = 0; i < dragScrollViews.Length; i++)
            {
              dragScrollViews[i].enabled = false;
            }
          }
        }
      }
      else if (scrollView.movement == UIScrollView.Movement.Vertical)
      {
        // Same test on the vertical axis. For example, content 1200 high in an 800-high clip
        // region shows the bar.
        var boundsSizeY = bounds.size.y;
        if (boundsSizeY > clipRegion.w)
        {
          showScrollBar = true;
        }

        if (showScrollBar == true)
        {
          if (scrollBar != null)
            scrollBar.gameObject.SetActive(true);
          scrollView.verticalScrollBar = scrollBar;
          scrollBar.alpha = 1f;
          if (!isSetHorizontalScrollBar)
          {
            scrollView.UpdateScrollbars(true);
            if (scrollCollider != null)
              scrollCollider.enabled = true;
          }
        }
        else
        {
          scrollBar.alpha = 0f;
          if (scrollBar != null)
            scrollBar.gameObject.SetActive(false);
          scrollView.verticalScrollBar = null;
          if (scrollCollider != null)
            scrollCollider.enabled = false;
          UIDragScrollView[] dragScrollViews = tableTrans.GetComponentsInChildren<UIDragScrollView>();
          if (dragScrollViews != null && dragScrollViews.Length > 0)
          {
            for (int i = 0; i < dragScrollViews.Length; i++)
            {
              dragScrollViews[i].enabled = false;
            }
          }
        }
      }
    }
  }
}
