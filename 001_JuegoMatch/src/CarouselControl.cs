/*
 * Lays out a row of child pages under a clipped UIPanel and slides them one page width at a time,
 * with an optional tab strip or pager showing which page is current. Awake attaches a
 * CarouselSwipe and the widget it detects input on. Start finds or builds the pages, then builds
 * the tab or pager style and caches child scroll views. A swipe reaches MoveAllPages through the
 * swipe's moveDelegate, which changes currentPageCounter, snapshots page positions and sets
 * isAnimating; Update then eases every page from its snapshot until progress reaches 1.
 * SetCurrentPageIndex and tab taps jump without animation by laying the pages out again around the
 * current index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Torravan;

/// <summary>
/// Class to control the movement of a collection of pages that are kept by a parent UIPanel.
/// CarouselSwipe need to be added to the same project for swipping to work.
/// Additionally you can also configure to use tabs or dots to show where the carousel is.
/// </summary>

[RequireComponent (typeof(UIPanel), typeof(CarouselSwipe))]
public class CarouselControl : MonoBehaviour
{
    /// <summary>
    /// Gap in pixels between the carousel's bottom edge and a newly created pager container.
    /// </summary>
    private const int PAGER_EXTRA_PIXELS = 8; // used on pager position from panel
    private const int DOT_SEPARATION = 25;
    private const int BOTTOM_DOT_SEPARATION = 2;

    /// <summary>
    /// Raised from MovePages with the swipe direction as soon as a slide starts; toLeft means the
    /// counter moved to the next page.
    /// </summary>
    public delegate void MoveCallbackDelegate(bool toLeft);
    public MoveCallbackDelegate moveCallback;

    /// <summary>
    /// Fired through Invoke animationTime seconds after a slide starts, so its timing follows
    /// animationTime rather than the eased movement driven by Update.
    /// </summary>
    public delegate void AnimationCompleteCallbackDelegate(bool toLeft);
    public AnimationCompleteCallbackDelegate animationCompleteCallback;

    /// <summary>
    /// Called after a tab tap has already jumped to that tab's page.
    /// </summary>
    public TabElement.TappedTab tabCallback;

    PagerControl pagerControl;

    public enum CarouselStyle { NONE, DOTS, TABS, PAGER }

    [SerializeField]
    CarouselStyle _carouselStyle = CarouselStyle.DOTS;
    public CarouselStyle carouselStyle
    {
        get { return _carouselStyle; }
        // Changing the style rebuilds the tabs or pager immediately.
        set { _carouselStyle = value; BuildCarouselStyle(); }
    }

    [SerializeField]
    int _numberOfPages = 1;
    public int numberOfPages
    {
        get { return _numberOfPages; }
        // Rebuilds the pages from scratch. The counter goes back to 0, and CreateNewPages replaces
        // the pages list, reusing children named page_0, page_1 and so on when they exist, and
        // lifts any swipe limit. The style and the scroll-view cache are then rebuilt.
        set
        {
            _numberOfPages = value;
            currentPageCounter = 0;

            CreateNewPages();
            BuildCarouselStyle();
            GetScrollViews();
        }
    }
 
    public Color startDotColor = Color.white;
    public Color selectedDotColor = Color.grey;

    bool isSwipePermanentlyDisabled;
    public bool IsSwipePermanentlyDisabled
    {
        get { return isSwipePermanentlyDisabled; }
        // Turning this on also disables swipe; turning it off leaves swipe disabled until
        // IsSwipeEnabled is set again.
        set
        {
            isSwipePermanentlyDisabled = value;
            if (isSwipePermanentlyDisabled)
            {
                IsSwipeEnabled = false;
            }
        }
    }

    bool isSwipeEnabled = true;

    public bool IsSwipeEnabled
    {
        get { return isSwipeEnabled; }
        // Enables or disables the swipe component directly, whatever IsSwipePermanentlyDisabled
        // holds.
        set
        {
            isSwipeEnabled = value;
            swipe.enabled = value;
        }
    }

    /// <summary>
    /// Local position for a newly created pager container; zero means it is placed just under the
    /// carousel.
    /// </summary>
    [SerializeField]
    Vector2 pagerPosition = Vector2.zero;

    [SerializeField]
    float dragThreshold = 10f;
    /// <summary>
    /// The getter reads the field while the setter writes only to the swipe component; UpdateWidget
    /// copies the field onto the swipe whenever pages are built.
    /// </summary>
    public float DragThreshold
    {
        get { return dragThreshold; }
        set { swipe.dragThreshold = value; }
    }

    /// <summary>
    /// Looked up on every access; RequireComponent keeps a UIPanel on this object.
    /// </summary>
    private UIPanel uiPanel { get { return this.gameObject.GetComponent<UIPanel>(); } }

    public float animationTime = 0.2f;

    public bool IsAnimating { get { return isAnimating; } }

    public Color backgroundColor = Color.black;

    public bool enableBottomMarks = false;
    public float alpha;

    public List<GameObject> pages;
    public List<GameObject> tabs;
    public List<GameObject> dots;

    /// <summary>
    /// Index of the page shown; changes by one per swipe and is bounded by pages.Count and
    /// maxValueToSwipe.
    /// </summary>
    private int currentPageCounter;

    public int startPage;

    /// <summary>
    /// -1 while sliding to the next page, so pages move toward negative x; 1 while sliding back.
    /// </summary>
    private int directionMultiplier = 1;

    private bool isAnimating;
    public bool animationEffect;

    /// <summary>
    /// Page positions captured when a slide starts. Each frame offsets them rather than
    /// accumulating, so where a page lands depends only on the eased rate.
    /// </summary>
    private List<Vector3> pagesPosition = new List<Vector3> ();
    private UIScrollView[] scrollViews;

    private EventDelegate.Callback beginCallback;
    private EventDelegate.Callback endCallback;

    private CarouselSwipe swipe;
    private GameObject widgetGO;

    /// <summary>
    /// Number of pages reachable by swiping, counted from the first page; defaults to all pages.
    /// </summary>
    private int maxValueToSwipe;
    public int MaxValueToSwipe { get { return maxValueToSwipe; } }

    public float pageSeparation;
    public int bottomDotSeparation = 2;

    const float slideSpeed = 2f;

    /// <summary>
    /// Upper bound on the per-frame time step the slide may use, so one long frame cannot jump far
    /// ahead.
    /// </summary>
    const float DELTA_TIME_LIMIT = 1 / 30f;

    /// <summary>
    /// Linear slide progress from 0 to 1, fed through easeOutExpo.
    /// </summary>
    private float    newSlideRate;

    void Awake()
    {
        // Runs in Awake so swipe already exists when setters such as SetPageChangeBeginCallback or
        // IsSwipeEnabled are called from other objects' Start methods.
        InitSwipe ();
    }
    // Use this for initialization
    void Start ()
    {
        DebugUtils.Assert (uiPanel != null, "parentUIPanel doesn't have UIPanel Script in components", DebugUtils.Hockey.SEND_ALWAYS);

        CreatePages ();
    }

    private void InitSwipe ()
    {
        // widgetGO doubles as the initialised flag, so repeated calls from UpdateWidget don't add
        // a second widget child.
        if (widgetGO != null) // no need to initialize
        {
            return;
        }

        swipe = GameObjectHelper.TryAddComponent<CarouselSwipe> (this.gameObject);
        // The child widget gives the swipe detector its input area; UpdateWidget sizes it to the
        // panel.
        widgetGO = NGUITools.AddChild (this.gameObject);
        swipe.myWidget = GameObjectHelper.TryAddComponent<UIWidget>(widgetGO);

        // Replaces the serialized threshold with 8 at startup.
        dragThreshold = 8;
        swipe.dragThreshold = dragThreshold;
    }

    // Update is called once per frame
    void Update ()
    {
        if (isAnimating)
        {
            this.UpdatePositionAnimation ();
        }
    }

    void UpdatePositionAnimation ()
    {                
        float     dt = Time.deltaTime;
        // Example: at 60 fps each frame adds 1/60 * 2 ≈ 0.033, so a slide lasts about 30 frames.
        // Below 30 fps the step is capped at 1/15, so it takes 15 frames but longer in real time.
        newSlideRate += (dt > DELTA_TIME_LIMIT ? DELTA_TIME_LIMIT : dt) * slideSpeed;
        float     consideringSlideSpeed = newSlideRate;

        // On the last step the rate is pinned to 1 and reset for the next slide. AnimationFinished
        // runs before the pages move, so the loop below still places them at the final rate.
        if (newSlideRate >= 1f) // animation ends
        {
            consideringSlideSpeed = 1f;
            newSlideRate = 0f;

            AnimationFinished ();
        }

        // Example: progress 0.5 gives 1 - 2^-5 ≈ 0.97 of a page width, so most of the movement
        // happens early.
        float rate = this.easeOutExpo (0f, 1f, consideringSlideSpeed);

        for (int i = 0; i < pages.Count; i++) {
            this.MovePage (pages [i], rate, i);
        }
    }

    private float     easeOutExpo(float start, float end, float value)
    {
        // Exponential ease-out, 1 - 2^(-10 * value), scaled to the start..end range.
        end -= start;
        return end * (-Mathf.Pow(2, -10 * value) + 1) + start;
    }

    private void AnimationFinished()
    {
        // Only the current page stays active once the slide ends; MoveAllPages switched its
        // neighbours on for the slide.
        EnablePages (true);

        // TappedTab reapplies the tab textures, and it also snaps the pages through
        // SetCurrentPageIndex and notifies tabCallback.
        if (carouselStyle == CarouselStyle.TABS) // fix tab textures
        {
            TappedTab (GetTabs () [currentPageCounter].name, currentPageCounter);
        }

        isAnimating = false;

        if (endCallback != null)
        {
            endCallback ();
        }
    }

    /// <summary>
    /// The callback is stored on the swipe, which fires it once per gesture on the first horizontal
    /// movement.
    /// </summary>
    public void SetPageChangeBeginCallback(EventDelegate.Callback callback)
    {
        swipe.beginCallback = callback;
    }

    public void SetPageChangeEndCallback(EventDelegate.Callback callback)
    {
        endCallback = callback;
    }

    public int GetCurrentPageIndex()
    {
        return currentPageCounter;
    }

    /// <summary>
    /// Jumps without animation: it lays the pages out around index, stops any slide in progress and
    /// refreshes dots, tabs and pager. Indexes outside 0..pages.Count-1 are logged and ignored.
    /// </summary>
    public void SetCurrentPageIndex(int index)
    {
        if (index < 0 || index > pages.Count - 1)
        {
            DebugUtils.Log ("Current page index is invalid, set between 0 and " + pages.Count + " (current index is " + index + ")", DebugUtils.Hockey.SEND_NEVER);
            return;
        }

        currentPageCounter = index;

        Position2DPages ();
        EnablePages (true);

        isAnimating = false;

        SetActiveDot ();
        UpdateTabsTextures (index);
        SetPagerIndex ();
    }

    /// <summary>
    /// Deactivates every page but the current one. With enableCurrentOnly false and more than one
    /// page, the current page and its neighbours are activated so they show while sliding; with
    /// true, the current page's state is left as it is. Example: 4 pages at index 3 activate pages
    /// 3 and 2.
    /// </summary>
    private void EnablePages(bool enableCurrentOnly)
    {
        if (pages.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < pages.Count; i++)
        {
            if (i != currentPageCounter)
            {
                pages [i].SetActive (false);
            }
        }

        if (pages.Count > 1 && !enableCurrentOnly)
        {
            pages [currentPageCounter].SetActive (true);

            if (currentPageCounter > 0 && currentPageCounter < pages.Count - 1)
            {
                pages [currentPageCounter - 1].SetActive (true);
                pages [currentPageCounter + 1].SetActive (true);
            }
            else if (currentPageCounter <= 0)
            {
                pages [currentPageCounter + 1].SetActive (true);
            }
            else
            {
                pages [currentPageCounter - 1].SetActive (true);
            }
        }
    }

    /// <summary>
    /// Shows or hides the current page and the pager together; does nothing if the page is already
    /// in that state.
    /// </summary>
    public void ShowCurrentPage(bool value)
    {
        if (pages [currentPageCounter].activeSelf == value)
        {
            return;
        }

        pages [currentPageCounter].SetActive (value);
        if (GetPagerControl () != null)
        {
            GetPagerControl ().gameObject.SetActive (value);
        }
    }

    private void CreatePages()
    {
        // A list of pages set in the inspector is kept and laid out; otherwise pages are found or
        // created by name.
        if (pages == null || pages.Count == 0)
        {
            CreateNewPages ();
        }
        else
        {
            CreateExistingPages ();
        }

        BuildCarouselStyle ();
        GetScrollViews ();
    }

    /// <summary>
    /// Each page gets its own soft-clipped UIPanel sized to the carousel's view, placed at xPos
    /// steps of view width plus pageSeparation.
    /// </summary>
    private void CreateNewPages()
    {
        pages = new List<GameObject> ();

        float xPos = 0f;

        for (int i = 0; i < _numberOfPages; i++)
        {
            string pageName = "page_" + i;
            // Reuses an existing child named page_N, so rebuilding keeps that child's content.
            Transform pageTransform = this.transform.FindChild (pageName);
            GameObject page = pageTransform != null ? pageTransform.gameObject : new GameObject (pageName);

            CreatePage (page, xPos);

            UIPanel pagePanel = GameObjectHelper.TryAddComponent<UIPanel> (page);
            pagePanel.clipping = UIDrawCall.Clipping.SoftClip;
            pagePanel.SetRect (0f, uiPanel.baseClipRegion.y, (int)uiPanel.GetViewSize ().x, (int)uiPanel.GetViewSize ().y);
            pagePanel.clipOffset = uiPanel.clipOffset;

            int pageWidth = (int)uiPanel.GetViewSize ().x;
            // Earlier pages draw on top: with 3 pages the depths are 3, 2 and 1.
            pagePanel.depth = _numberOfPages - i;

            pages.Add (page);

            xPos += pageWidth + pageSeparation;
        }

        _numberOfPages = pages.Count;
        // Building new pages always lifts any swipe limit.
        maxValueToSwipe = _numberOfPages;

        EnablePages (true);
        UpdateWidget ();
    }

    /// <summary>
    /// Hooks the swipe up to this carousel and makes its widget cover the panel's area.
    /// </summary>
    private void UpdateWidget()
    {
        if (swipe == null)
        {
            InitSwipe ();
        }

        swipe.carousel = this;
        swipe.moveDelegate = MoveAllPages;
        swipe.dragThreshold = dragThreshold;

        // Offsets the widget by the clip offset minus the clip region's y, so it lines up with the
        // visible area.
        swipe.myWidget.gameObject.transform.localPosition = new Vector3 (0f, uiPanel.clipOffset.y - uiPanel.baseClipRegion.y, 0f);
        swipe.myWidget.width = (int)uiPanel.width;
        swipe.myWidget.height = (int)uiPanel.height;
    }

    private void CreateExistingPages()
    {
        float xPos = 0f;

        foreach (GameObject page in pages)
        {
            CreatePage (page, xPos);
            xPos += (int)uiPanel.GetViewSize ().x + pageSeparation;
        }

        _numberOfPages = pages.Count;
        // An existing limit is kept only if it lies strictly between 0 and the page count;
        // otherwise every page is reachable.
        maxValueToSwipe = (maxValueToSwipe > 0 && maxValueToSwipe < _numberOfPages) ? maxValueToSwipe : _numberOfPages;

        EnablePages (true);
        UpdateWidget ();
    }

    private void CreatePage(GameObject page, float xPos)
    {
        // Pages must be children of the carousel so that sliding in local x moves them inside the
        // clipped panel.
        page.transform.parent = this.gameObject.transform;
        page.transform.localScale = Vector3.one;
        page.transform.localPosition = new Vector3 (xPos, 0f);
        page.layer = (int)LayerDef.Layer.NGUI;
        page.isStatic = true;
    }

    private void GetScrollViews()
    {
        // Cached for EnableScrollViews; it has to be rebuilt after the pages change.
        scrollViews = this.gameObject.GetComponentsInChildren<UIScrollView> ();
    }

    /// <summary>
    /// Switches the cached scroll views and any BoxCollider on the carousel object on or off
    /// together.
    /// </summary>
    private void EnableScrollViews(bool enable)
    {
        if (scrollViews != null)
        {
            for (int i = 0; i < scrollViews.Length; i++)
            {
                scrollViews [i].enabled = enable;
            }
        }

        BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider> ();
        if (boxCollider != null)
        {
            boxCollider.enabled = enable;
        }
    }

    private void BuildCarouselStyle()
    {
        // DOTS and PAGER both build a PagerControl. TABS builds tabs without removing a pager.
        // NONE removes dots, tabs and pager.
        switch (_carouselStyle)
        {
            case CarouselStyle.TABS:
                CreateTabs ();
                break;
            case CarouselStyle.DOTS:
            case CarouselStyle.PAGER:
                CreatePager ();
                break;
            case CarouselStyle.NONE:
                DeleteDotsAndTabs ();
                DestroyPager ();
                break;
        }
    }

    /// <summary>
    /// Destroys the objects and nulls the lists, so SetActiveDot and UpdateTabsTextures return
    /// early afterwards.
    /// </summary>
    private void DeleteDotsAndTabs()
    {
        if (dots != null)
        {
            foreach (GameObject dot in dots)
            {
                Destroy (dot);
            }
            dots = null;
        }

        if (tabs != null)
        {
            foreach (GameObject tab in tabs)
            {
                Destroy (tab);
            }
            tabs = null;
        }
    }

    private void DestroyDots()
    {
        dots.ForEach (obj => Destroy (obj));
    }

    /// <summary>
    /// Clears every dot and then marks the one at the current index; skipped when there are no dots
    /// or that index has no dot.
    /// </summary>
    private void SetActiveDot()
    {
        if (dots == null || currentPageCounter >= dots.Count)
        {
            return;
        }

        dots.ForEach (obj => obj.GetComponent<WidgetCommonDot> ().SetAsChosen (false));
        dots [currentPageCounter].GetComponent<WidgetCommonDot> ().SetAsChosen (true);
    }

    /// <summary>
    /// Rebuilds one tab per page in a strip above the carousel, splitting its width evenly.
    /// </summary>
    private void CreateTabs()
    {
        if (tabs != null)
        {
            foreach (GameObject oldTab in tabs)
            {
                Destroy (oldTab);
            }
        }

        tabs = new List<GameObject> ();

        float tabWidth = GetControlSize ().x / _numberOfPages;
        float tabHeight = 40f;
        int drawingPriority = 10;
        // Centre of the first tab. Example: a width of 600 and 3 pages give 200-wide tabs centred
        // at -200, 0 and 200.
        float xPos = -GetControlSize ().x / 2f + tabWidth / 2f;

        for (int i = 0; i < _numberOfPages; i++)
        {
            GameObject tab = Instantiate (BundleResource.Load<GameObject> ("Init/Prefabs/SceneUI/SceneScenePlayerManagement/TabElement.prefab"));
            tab.name = "tab_" + i;
            // Tabs are siblings of the carousel, placed half a tab height above its top edge.
            tab.transform.parent = this.gameObject.transform.parent;
            tab.transform.localScale = Vector3.one;
            tab.transform.localPosition = new Vector3 (xPos, this.gameObject.transform.localPosition.y + GetControlSize ().y / 2f + tabHeight / 2f, 0f);

            TabElement tabElement = tab.GetComponent<TabElement> ();
            tabElement.size = new Vector2 (tabWidth, tabHeight);
            tabElement.tabColor = backgroundColor;
            tabElement.tabIndex = i;

            // The first tab keeps the prefab's default look, inner tabs use the middle form and
            // the last tab is reverted; a single tab counts only as the first.
            if (i > 0 && i < _numberOfPages - 1)
            {
                tabElement.SetMiddleTab ();
            }
            else if (i > 0 && i == _numberOfPages - 1)
            {
                tabElement.RevertTab ();
            }

            tabElement.AddTappingCallback (TappedTab);
            tabElement.SetDrawingPriority (drawingPriority);

            xPos += tabWidth;

            tabs.Add (tab);
        }

        // Reapplies the current index so the new tabs get their selected texture and the pages are
        // laid out again.
        SetCurrentPageIndex (GetCurrentPageIndex ());
    }

    public List<GameObject> GetTabs()
    {
        return tabs;
    }

    public void SetTabCallback(TabElement.TappedTab callback)
    {
        tabCallback = callback;
    }

    /// <summary>
    /// Tap handler for every tab: it jumps to the page first and then notifies the external
    /// callback.
    /// </summary>
    private void TappedTab(string tabName, int tabIndex)
    {
        SetCurrentPageIndex (tabIndex);

        if (tabCallback != null)
        {
            tabCallback (tabName, tabIndex);
        }
    }

    /// <summary>
    /// Draws every tab as unselected and then selects the one at tabIndex; ignored when there are
    /// no tabs or the index is out of range.
    /// </summary>
    private void UpdateTabsTextures(int tabIndex)
    {
        if (tabs == null || tabIndex >= tabs.Count)
        {
            return;
        }

        GetTabs ().ForEach (tab =>
        {
            tab.GetComponent<TabElement> ().SetEnabled (false, new Vector4 (7f, 0f, 25f, 0f));
            tab.GetComponent<TabElement> ().SetTexColor (Color.white);
        });

        GetTabs () [tabIndex].GetComponent<TabElement> ().SetEnabled (true, new Vector4 (30f, 0f, 30f, 0f));
        GetTabs () [tabIndex].GetComponent<TabElement> ().SetTexColor (Color.black);
    }

    public void SetTabsColor(Color color)
    {
        tabs.ForEach (tabElement => tabElement.GetComponent<TabElement> ().tabColor = color);
    }

    /// <summary>
    /// Reuses an existing pager container, adopts a PagerControl already placed at
    /// Pager/PagerControl under the carousel's parent, or creates a Pager container below the
    /// carousel, then replaces the control inside it. The new pager shows maxValueToSwipe pages.
    /// </summary>
    private void CreatePager()
    {
        GameObject pagerObject;

        PagerControl.Options options = new PagerControl.Options ();
        options.pageNum = maxValueToSwipe;
        options.startPageNo = 0;

        if (pagerControl != null)
        {
            pagerObject = pagerControl.transform.parent.gameObject;
        }
        else
        {
            Transform pagerTransform = this.gameObject.transform.parent.FindChild ("Pager/PagerControl");
            if (pagerTransform != null)
            {
                pagerControl = pagerTransform.GetComponent<PagerControl> ();
                if (pagerControl != null)
                {
                    // An adopted pager is kept as it is, so its page count is not set to the swipe
                    // limit.
                    SetPagerIndex ();
                    return;
                }
            }

            pagerObject = NGUITools.AddChild (this.gameObject.transform.parent.gameObject);

            if (pagerPosition != Vector2.zero)
            {
                TransformExtension.SetLocalPosition (pagerObject.transform, pagerPosition.x, pagerPosition.y);
            }
            else
            {
                // Below the carousel's bottom edge by PAGER_EXTRA_PIXELS.
                pagerObject.transform.localPosition = new Vector3 (0f, this.gameObject.transform.localPosition.y - GetControlSize ().y / 2f - PAGER_EXTRA_PIXELS, 0f);
            }

            pagerObject.name = "Pager";
        }

        // Destroys only the old PagerControl object; the container it sat in is reused for the new
        // one.
        DestroyPager ();
        pagerControl = PagerControl.Create (pagerObject, options);
    }

    private void DestroyPager()
    {
        if (pagerControl != null)
        {
            Destroy (pagerControl.gameObject);
            pagerControl = null;
        }
    }

    public PagerControl GetPagerControl()
    {
        return pagerControl;
    }

    /// <summary>
    /// Moves the pager's container, the object that CreatePager places.
    /// </summary>
    public void SetPagerControlYPosition(float y)
    {
        if (pagerControl != null)
        {
            Vector3 position = pagerControl.transform.parent.localPosition;
            position.y = y;
            pagerControl.transform.parent.localPosition = position;
        }
        else
        {
            Debug.LogWarning ("pagerControl is null, cannot fix position!");
        }
    }

    private void SetPagerIndex()
    {
        if (pagerControl == null)
        {
            return;
        }

        pagerControl.SetPage (GetCurrentPageIndex ());
    }

    public Vector2 GetControlSize()
    {
        // View size divided by the carousel's local scale. Example: a 640x960 view at scale 2
        // gives 320x480.
        return new Vector2 (uiPanel.GetViewSize ().x / this.gameObject.transform.localScale.x, uiPanel.GetViewSize ().y / this.gameObject.transform.localScale.y);
    }

    public List<GameObject> GetPages()
    {
        DebugUtils.Assert (pages != null, "There are not pages defined within this object", DebugUtils.Hockey.SEND_ALWAYS);
        return pages;
    }

    /// <summary>
    /// Entry point for swipes, set as the swipe's moveDelegate; toLeft advances to the next page.
    /// While a slide runs, the request is deferred. Page-count bounds are checked by
    /// CarouselSwipe.OnSwipe, not here.
    /// </summary>
    public void MoveAllPages(bool toLeft)
    {
        if (isAnimating)
        {
            RunExtraSwipe (toLeft);
            return;
        }

        // Blocks moving forward past the last allowed page when the limit is below the page count.
        // Example: 5 pages with a limit of 3 stop at index 2.
        if (currentPageCounter > maxValueToSwipe - 2 && maxValueToSwipe < _numberOfPages && toLeft)
        {
            DebugUtils.LogWarning ("You are limiting carousel to move beyond page: " + maxValueToSwipe + " - " + currentPageCounter, DebugUtils.Hockey.SEND_NEVER);
            return;
        }

        if (toLeft)
        {
            currentPageCounter++;
        }
        else
        {
            currentPageCounter--;
        }

        // Neighbours are activated before the slide so the incoming page is visible while it
        // moves.
        EnablePages (false);
        MovePages (toLeft);
        SetActiveDot ();
        SetPagerIndex ();
    }

    /// <summary>
    /// Setting progress to 1 makes the next Update finish the current slide. The coroutine retries
    /// the move at the end of the frame, and defers again if the slide is still running.
    /// </summary>
    private void RunExtraSwipe(bool toLeft)
    {
        newSlideRate = 1f;
        StartCoroutine (ExecuteSwipeAfterFrameUpdate (toLeft));
    }

    private IEnumerator ExecuteSwipeAfterFrameUpdate(bool toLeft)
    {
        yield return new WaitForEndOfFrame ();
        MoveAllPages (toLeft);
    }

    /// <summary>
    /// Disabling the component also stops Update, which freezes any slide in progress.
    /// </summary>
    public void SetCarouselControlEnabled(bool isEnabled)
    {
        this.enabled = isEnabled;
        swipe.enabled = isEnabled;
    }

    private void MovePages(bool toLeft)
    {
        directionMultiplier = toLeft ? -1 : 1;
        isAnimating = true;

        pagesPosition.Clear ();
        pages.ForEach (page => pagesPosition.Add (new Vector3 (page.transform.localPosition.x, page.transform.localPosition.y, page.transform.localPosition.z)));

        if (moveCallback != null)
        {
            moveCallback (toLeft);
        }

        if (animationCompleteCallback != null)
        {
            Invoke ("InvokeAnimationComplete", animationTime);
        }
    }

    /// <summary>
    /// Recovers the direction from directionMultiplier, which holds the most recent slide's
    /// direction when the timer fires.
    /// </summary>
    private void InvokeAnimationComplete()
    {
        bool toLeft = directionMultiplier == -1;
        animationCompleteCallback (toLeft);
    }

    private void MovePage(GameObject page, float rate, int pageIndex)
    {
        // Example: with a view width of 640, separation 0 and rate 1 while moving to the next
        // page, a page captured at x 640 ends at 0.
        TransformExtension.SetLocalPositionX (page.transform, pagesPosition [pageIndex].x + (uiPanel.GetViewSize ().x + pageSeparation) * rate * directionMultiplier);
    }

    /// <summary>
    /// Places the current page at x 0 and the other pages at steps of view width plus
    /// pageSeparation on either side, setting each to full alpha at once.
    /// </summary>
    private void Position2DPages()
    {
        pages [currentPageCounter].transform.localPosition = Vector3.zero;

        for (int i = 0; i <= currentPageCounter; i++)
        {
            Vector3 position = new Vector3 ((uiPanel.GetViewSize ().x + pageSeparation) * -i, 0f, 0f);
            pages [currentPageCounter - i].transform.localPosition = position;
            AlphaPage (pages [currentPageCounter - i], 0f, 1f);
        }

        for (int i = 1; i + currentPageCounter < pages.Count; i++)
        {
            Vector3 position = new Vector3 ((uiPanel.GetViewSize ().x + pageSeparation) * i, 0f, 0f);
            pages [currentPageCounter + i].transform.localPosition = position;
            AlphaPage (pages [currentPageCounter + i], 0f, 1f);
        }
    }

    private void AlphaPage(GameObject go, float duration, float alphaTarget)
    {
        TweenAlpha.Begin (go, duration, alphaTarget);
    }

    /// <summary>
    /// Clamps the limit to the page count and rebuilds the style so the pager shows only the
    /// reachable pages.
    /// </summary>
    public void SetMaxLimitForSwipe(int value)
    {
        maxValueToSwipe = Mathf.Min (value, GetPages ().Count);
        BuildCarouselStyle ();
    }
}
