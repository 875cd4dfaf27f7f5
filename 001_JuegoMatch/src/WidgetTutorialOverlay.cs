/*
 * Draws tutorial guidance over the current scene UI. The guidance includes a shader mask with a
 * rectangular window around a highlighted widget, four panels around that window, an arrow or an
 * animated finger, a navigator panel and an optional box. GetOrCreate keeps one static overlay and
 * one static mask material. ShowOverlay converts the target's bounds into the mask's normalized
 * space and writes them to the material's "_Rect". The ShowNavi methods reset the mask, create a
 * MenuNavi once and switch to navigator mode. Update passes screen presses to
 * NaviOptions.onScreenPressed, then closes the navi and reopens it after NAVI_TAP_WAIT_TIME.
 */
using UnityEngine;
using System.Collections;
using System;
using Torravan;

public class WidgetTutorialOverlay : MonoBehaviour
{
	/// <summary>
	/// Local tween endpoints used by StartFingerMove: the finger first moves from START to ICON,
	/// then from ICON to END.
	/// </summary>
	private static Vector3 FINGER_POSITION_START = new Vector3 (228, -388);
	private static Vector3 FINGER_POSITION_ICON = new Vector3 (58, -230);
	private static Vector3 FINGER_POSITION_END = new Vector3 (228, -230);

	/// <summary>
	/// Added to the finger endpoints so the glow and icon images travel alongside the finger during
	/// the drag phase.
	/// </summary>
	private static Vector3 GLOW_IMAGE_OFFSET = new Vector3 (-58, 66);
	private static Vector3 ICON_IMAGE_OFFSET = new Vector3 (-58, 86);

	/// <summary>
	/// Seconds between a navigator tap and the navi reopening and accepting taps again.
	/// </summary>
	private const float NAVI_TAP_WAIT_TIME = 0.25f;
	
	public delegate void ScreenPressed ();
	
	public struct BoxOptions
	{
		public UIWidget boxArea;
	}

	public struct NaviOptions
	{
		public ScreenPressed onScreenPressed;
		public TutorialProxy.TUTORIAL_STEP tutorialStep;
		public TutorialProxy.TUTORIAL_STEP_MATCH_SUB matchSubStep;
		public TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE matchLeagueStep;
		public TutorialProxy.TUTORIAL_STEP_CHEMISTRY chemistryStep;
		public int naviPriority;
	}
	
	public struct OverlayOptions
	{
		public UIWidget highlightArea;
		public bool isFinger;
		public float scaleX;
		public float scaleY;
		public bool isNavigator;
		public bool isInverted;
	}

	[SerializeField]
	private UIWidget overlay;
	
	[SerializeField]
	private UIWidget navigator;
	
	[SerializeField]
	private UIWidget left;

	[SerializeField]
	private UIWidget right;

	[SerializeField]
	private UIWidget top;

	[SerializeField]
	private UIWidget bottom;

	[SerializeField]
	private UIWidget arrow;

	[SerializeField]
	private UISprite arrowImage;
	
	[SerializeField]
	private UIWidget finger;

	[SerializeField]
	private TweenPosition fingerMove;

	[SerializeField]
	private TweenAlpha fingerGlow;

	[SerializeField]
	private TweenPosition fingerGlowMove;

	[SerializeField]
	private TweenAlpha iconOverlay;

	[SerializeField]
	private TweenPosition iconOverlayMove;

	[SerializeField]
	private UITexture mask;

	/// <summary>
	/// Conversion helpers: a target's world position is assigned to these transforms and their
	/// localPosition is read back, giving the target's position in their parent's space.
	/// globalToLocal serves the panels and localPositionMask serves the mask.
	/// </summary>
	[SerializeField]
	private Transform globalToLocal;

	[SerializeField]
	private Transform localPositionMask;

	public static WidgetTutorialOverlay widgetTutorialOverlay;
    /// <summary>
    /// Created once as a copy of the loaded asset, so SetVector changes the copy rather than the
    /// asset.
    /// </summary>
    public static Material maskMaterial;

	//Tutorial赤枠を使うときにgetします
	private WidgetTutorialBox widgetTutorialBox;

	/// <summary>
	/// The declaration order is the cycle order. OnFingerMoveFinished takes its modulus from the
	/// count of names, so a new value joins the cycle.
	/// </summary>
	private enum FingerAnimationType
	{
		MoveToIcon,
		DragIcon
	}

	//Tutorial用にnaviを使うときにgetします
	private Menu.MenuNavi menuNavi;
	
	/// <summary>
	/// Stored by RefreshNavi; Update reads onScreenPressed from it.
	/// </summary>
	private NaviOptions naviOptions;

	private int fingerAnimationIndex;
	
	public static WidgetTutorialOverlay GetOrCreate(GameObject parent)
	{
        if ( maskMaterial == null )
        {
            maskMaterial = new Material( BundleResource.Load<Material>("Init/Prefabs/SceneObject/SceneTutorial/Materials/TutorialMaskMaterial.mat"));
        }
		
		if (widgetTutorialOverlay == null) {
			GameObject prefab = BundleResource.Load<GameObject> ("Init/Prefabs/SceneObject/SceneTutorial/WidgetTutorialOverlay.prefab");
			GameObject instance = NGUITools.AddChild (parent, prefab);
			instance.name = "WidgetTutorialOverlay";

			widgetTutorialOverlay = instance.GetComponent<WidgetTutorialOverlay> ();
		}

		widgetTutorialOverlay.Init ();
		return widgetTutorialOverlay;
	}
	
	public void Init()
	{
	}
	
	private void Refresh(bool isNavigator)
	{
		// menuNavi exists only after a ShowNavi method has called RefreshNavi.
		bool isNaviShown = (menuNavi != null); // It has been created

        DebugUtils.Assert(!isNavigator || isNaviShown, "Attempting to show navi but hasn't been created yet", DebugUtils.Hockey.SEND_ALWAYS);
		navigator.gameObject.SetActive (isNavigator);
		overlay.gameObject.SetActive (!isNavigator);
		mask.gameObject.SetActive(true);
        
		GameObject parent = SingletonMono<SceneManager>.instance.GetNowSceneUI();
		// Reparents to the current scene UI on each call, so the overlay follows scene changes.
		transform.parent = parent.transform;
        
        if(isNaviShown) {
		    menuNavi.gameObject.SetActive(isNavigator);
        }
	}
	
	public void ShowOverlay(OverlayOptions options)
	{
		Refresh (options.isNavigator);
		// Scales and truncates the size. For example, a 200×100 widget at scale 1.2 gives 240×120,
		// and a finger adds 10 to each, giving 250×130.
		int width = (int)(options.highlightArea.width * options.scaleX);
		int height = (int)(options.highlightArea.height * options.scaleY);
		
		if ( options.isFinger ) {
			width  += 10;
			height += 10;
		}

		Vector2 maskPosition = GetLocalPositionMask (options.highlightArea.transform);

		// Converts the window edges to mask fractions using integer halves. For example, x = 50,
		// width = 250 and mask.width = 1000 give edges of -0.075 and 0.175. The vertical edges
		// also add 1 after dividing by mask.height.
		float tl_left = (float)(maskPosition.x - width / 2) / (mask.width);
		float br_left = (float)(maskPosition.x + width / 2) / (mask.width);

		float tl_top    = 1f + (float)(maskPosition.y + height / 2) / mask.height;
		float bl_bottom = 1f + (float)(maskPosition.y - height / 2) / mask.height;

		// Packed as (left, right, bottom, top) for the material's _Rect.
		Vector4 rectAngle = new Vector4 (tl_left, br_left, bl_bottom, tl_top);
        mask.gameObject.SetActive( false );
        maskMaterial.SetVector( "_Rect", rectAngle );

        mask.material = maskMaterial;
    
        mask.gameObject.SetActive( true );

		// Navigator mode uses only the mask; the panels and pointer keep their previous placement.
		if (options.isNavigator) return;
		
		Vector2 position = GetLocalPosition (options.highlightArea.transform);
		// The left and right panels sit at the window's side edges at the overlay's y and take the
		// full overlay size. The top and bottom panels are centred on the window and are width + 1
		// wide.
		left.transform.localPosition = new Vector2(position.x - width / 2, overlay.transform.localPosition.y);
		left.width = overlay.width;
		left.height = overlay.height;

		top.transform.localPosition = new Vector2(position.x, position.y + height / 2);
		top.width = width + 1;
		top.height = overlay.height;
		
		right.transform.localPosition = new Vector2(position.x + width / 2, overlay.transform.localPosition.y);
		right.width = overlay.width;
		right.height = overlay.height;

		bottom.transform.localPosition = new Vector2(position.x, position.y - height / 2);
		bottom.width = width + 1;
		bottom.height = overlay.height;
		
		// The pointer is anchored at the centre of the window's top edge.
		Vector2 arrowPosition = new Vector2(position.x, position.y + height / 2);
		
		finger.gameObject.SetActive(options.isFinger);
		arrow.gameObject.SetActive(!options.isFinger);
		Transform toChange = options.isFinger ? finger.transform : arrow.transform;
		
		// When inverted, the pointer moves down by a fixed 283 and the arrow image is flipped. The
		// flip is set on the arrow image even when the finger is the visible pointer.
		if (options.isInverted) {
			toChange.localPosition = arrowPosition - new Vector2(0, 283);
			arrowImage.flip = UIBasicSprite.Flip.Vertically;
		} else {
			arrowImage.flip = UIBasicSprite.Flip.Nothing;
			toChange.localPosition = arrowPosition;
		}
		
		fingerMove.enabled = options.isFinger;
		fingerGlow.enabled = options.isFinger;

		if (options.isFinger) {
			// The animation resumes from the current fingerAnimationIndex, which is never reset
			// here.
			StartFingerMove ();
		}
	}

	private void StartFingerMove()
	{
		// MoveToIcon hides the glow and icon images. DragIcon restarts them as one-shot tweens
		// that run in parallel with the finger.
		switch (fingerAnimationIndex)
		{
		case (int) FingerAnimationType.MoveToIcon:
			fingerMove.from = FINGER_POSITION_START;
			fingerMove.to = FINGER_POSITION_ICON;
			
			fingerGlow.gameObject.SetActive(false);
			iconOverlay.gameObject.SetActive(false);
			break;

		case (int) FingerAnimationType.DragIcon:
			fingerMove.from = FINGER_POSITION_ICON;
			fingerMove.to = FINGER_POSITION_END;
			
			fingerGlow.gameObject.SetActive(true);
			fingerGlow.enabled = true;
			fingerGlow.ResetToBeginning ();
			fingerGlow.style = UITweener.Style.Once;
			
			fingerGlowMove.from = FINGER_POSITION_ICON + GLOW_IMAGE_OFFSET;
			fingerGlowMove.to = FINGER_POSITION_END + GLOW_IMAGE_OFFSET;
			fingerGlowMove.enabled = true;
			fingerGlowMove.style = UITweener.Style.Once;
			fingerGlowMove.ResetToBeginning ();

			iconOverlay.gameObject.SetActive(true);
			iconOverlay.enabled = true;
			iconOverlay.ResetToBeginning ();
			iconOverlay.style = UITweener.Style.Once;
			
			iconOverlayMove.from = FINGER_POSITION_ICON + ICON_IMAGE_OFFSET;
			iconOverlayMove.to = FINGER_POSITION_END + ICON_IMAGE_OFFSET;
			iconOverlayMove.enabled = true;
			iconOverlayMove.style = UITweener.Style.Once;
			iconOverlayMove.ResetToBeginning ();

			break;
		}
		
		// NGUI SetOnFinished replaces earlier handlers, so restarting does not stack callbacks.
		// Each finished move starts the next phase, looping indefinitely.
		fingerMove.SetOnFinished (OnFingerMoveFinished);
		fingerMove.enabled = true;
		fingerMove.style = UITweener.Style.Once;
		fingerMove.ResetToBeginning ();
	}

	private void OnFingerMoveFinished ()
	{
		// With two names the index alternates: 0 goes to 1, and 1 goes back to 0.
		fingerAnimationIndex = ++fingerAnimationIndex % Enum.GetNames (typeof(FingerAnimationType)).Length;
		StartFingerMove ();
	}
	
	/// <summary>
	/// Deactivates the parts but keeps them, so later Show calls can reuse them.
	/// </summary>
	public void HideAll()
	{
		navigator.gameObject.SetActive (false);
		overlay.gameObject.SetActive (false);
		mask.gameObject.SetActive (false);

		if (menuNavi != null) {
			menuNavi.gameObject.SetActive(false);
		}

		if (widgetTutorialBox != null) {
			widgetTutorialBox.gameObject.SetActive (false);
		}
	}

	public void Destroy()
	{
		if (menuNavi != null) {
			menuNavi.Destroy ();
			menuNavi = null;
		}

		if (maskMaterial != null) {
			maskMaterial.SafeDestroy();
		}
	}


    private void RefreshMask()
    {
        // Writes an all-zero rect. RefreshNavi uses this before showing the navi, and HideBox uses
        // it after hiding the box.
        Vector4 rectAngle = new Vector4( 0, 0, 0, 0 );
        mask.gameObject.SetActive(false);
        maskMaterial.SetVector( "_Rect", rectAngle );

        mask.material = maskMaterial;
    
        mask.gameObject.SetActive(true);
    }

	private void RefreshNavi( NaviOptions options )
	{
        RefreshMask();

		this.naviOptions = options;
		
		if (menuNavi == null) {
			// The navi is created once as a child of the overlay, at panel depth 76, and opened.
			// Later calls reuse it.
			menuNavi = Menu.MenuNavi.Create (gameObject, null, Menu.MenuNavi.Mode.Common);
            menuNavi.SetPanelDepth(76);
			menuNavi.Open();
		}

        Refresh (true);
	}

	public void ShowNavi (NaviOptions options)
	{
		RefreshNavi (options);
		// Refresh(true) inside RefreshNavi has already activated menuNavi before this update.
		menuNavi.UpdateFromTutorial( options.tutorialStep, options.naviPriority );
	}

	public void ShowNaviMatchLeague (NaviOptions options)
	{
		RefreshNavi (options);
		menuNavi.gameObject.SetActive(true);
		menuNavi.UpdateFromMatchLeagueTutorial( options.matchLeagueStep, options.naviPriority );
	}

	public void ShowNaviMatchSub (NaviOptions options)
	{
		RefreshNavi (options);
		menuNavi.gameObject.SetActive (true);
		menuNavi.UpdateFromMatchSubTutorial (options.matchSubStep, options.naviPriority);
	}

	public void ShowNaviChemistry (NaviOptions options)
	{
		RefreshNavi (options);
		menuNavi.gameObject.SetActive (true);
		menuNavi.UpdateFromChemistryTutorial (options.chemistryStep, options.naviPriority);
	}

	/// <summary>
	/// An existing box is only reactivated; it is not resized or moved to the new boxArea.
	/// </summary>
	public void ShowBox (BoxOptions options)
	{
		if (widgetTutorialBox != null) {
			widgetTutorialBox.gameObject.SetActive (true);
			return;
		}

		widgetTutorialBox = WidgetTutorialBox.GetOrCreate (gameObject, options.boxArea);
	}

	public void HideBox ()
	{
		if (widgetTutorialBox != null) {
			widgetTutorialBox.gameObject.SetActive(false);
		}
		RefreshMask();
	}
	
	private Vector2 GetLocalPosition(Transform t)
	{
		globalToLocal.position = t.position;
		Vector2 position = globalToLocal.localPosition;
		
		BoxCollider boxCollider = t.GetComponent<BoxCollider> ();
		// When the target has a collider, its centre is added, so the position used is the
		// collider's centre rather than the transform origin.
		if (boxCollider != null) {			
			position = new Vector2 (position.x + boxCollider.center.x, position.y + boxCollider.center.y);
		}
		
		return position;
	}
	
	private Vector2 GetLocalPositionMask(Transform t)
	{
		localPositionMask.position = t.position;
		Vector2 position = localPositionMask.localPosition;
		
		BoxCollider boxCollider = t.GetComponent<BoxCollider> ();
		if (boxCollider != null) {			
			position = new Vector2 (position.x + boxCollider.center.x, position.y + boxCollider.center.y);
		}
		
		return position;
	}
	
	/// <summary>
	/// Cleared after a handled tap and set again by SetTappable, which blocks repeated taps during
	/// the wait.
	/// </summary>
	private bool isTappable = true;
	
	private void Update()
	{
		// Taps act only in navigator mode, only when a callback is set and only outside the wait.
		if (CommonUtils.IsScreenPressedAndPlay () && naviOptions.onScreenPressed != null) {
			
            if(navigator.gameObject.activeSelf && isTappable) {
				naviOptions.onScreenPressed();

                // The callback can deactivate or change this overlay, so the active check comes
                // after it.
                if( gameObject != null && gameObject.activeSelf )
                {
                    if( menuNavi != null )
                    {
                        isTappable = false;
                        menuNavi.Close();
                        StartCoroutine( SetTappable() );
                    }
                }
			}
		}
	}

	private void OnEnable()
	{
		// Unity stops coroutines when the GameObject is deactivated, so a wait cut short that way
		// is restarted here; otherwise taps would stay blocked.
		if (!isTappable) {
			StartCoroutine( SetTappable() );
		}
	}

	private IEnumerator SetTappable()
	{
		yield return new WaitForSeconds( NAVI_TAP_WAIT_TIME );

        // The navi reopens only if it still exists and this overlay is active, but tapping is
        // re-enabled in every case.
        if( menuNavi != null && gameObject.activeSelf )
        {
            menuNavi.Open();
        }
        isTappable = true;
    }
}
