/*
 * Shows a looping, auto-scrolling carousel of banners. Setup validates the options, then Init
 * stores them and enters Prep. Init creates one button widget per banner property and asks
 * ImagePool to download every banner URL. When AllDownloadedCB fires, the textures are assigned,
 * the wrap content is rearranged and mode becomes Normal. In Normal, Update counts down an idle
 * timer, scrolls by sclValue and recenters, restarting the timer whenever the user drags, holds on
 * the centre banner, or a mask or dialog blocks input. Clicks go to options.onPressed with the
 * banner's redirect type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バナーをループ表示
/// </summary>
public class LoopBanner:MonoBehaviour
{
	//=========================================================================
	// declare inner
	// ========================================================================
	private enum Mode
	{
		Nop,
		Prep,	//!< 準備中
		Normal,
	}
	public delegate void CallbackOnPressed(
		FOX3api.ConfigRedirectType redirectType,
		System.Object param
		);
	// ========================================================================
	/// <summary>
	/// ダウンロード終了しました？
	/// </summary>
    public bool IsDownloadCompleted { get { return _isDownloadCompleted; } }

	/// <summary>
	/// The constructor gives an empty property list and a 3-second auto-scroll interval.
	/// </summary>
	public class Options
	{
		/// <summary>
		/// PrepButtonObjs appends padding copies to this list in place, so the caller's list can
		/// grow.
		/// </summary>
		public List<BannerProperty> bannerProperties;			//!< iOS側から指定されたデータ
		public CallbackOnPressed onPressed;
		public float intervalSec;
		public bool disableAutoScroll;
		public bool disableScrollView;	//!< visual debug
		public Options()
		{
			bannerProperties = new List<BannerProperty>();
			intervalSec = 3.0f;
		}
	}
	//=========================================================================
	/// 中身が見えるオブジェクト
	[SerializeField] GameObject bannersTop=null;
	/// バナー入れ替えスクリプト
	[SerializeField] LoopBannerWrapContent loopBannerWrapContent=null;
	/// バナーを動かす為のスクロールビュー
	[SerializeField] UIScrollView uiScrollView=null;
	UICenterOnChild uiCenterOnChild;
	//=========================================================================
	float noInputSec;
	List<WidgetHomeLoopBanner> widgetHomeLoopBannerList;
	Mode mode;
	Options options;
	bool _isDownloadCompleted;
	/// <summary>
	/// Amount passed to UIScrollView.Scroll on each automatic step.
	/// </summary>
	public float sclValue=1.3f;
	public float sclDelayTime=0.1f;
	// ========================================================================
	public void Setup( Options options )
	{
		// Rejected options leave mode at its default, Nop, so Update does nothing.
		if ( options==null )
			return;
		if ( options.bannerProperties==null ) 
			return;
		if ( options.bannerProperties.Count<=0 )
			return;
		Init( options );
	}
	// ========================================================================
	public void Resetup()
	{
		// Only restarts the idle countdown and requires Init to have stored options.
		ClearIntervalTimer();
	}
	// ========================================================================
	public void Init( Options _options )
	{
		options=_options;
		noInputSec=options.intervalSec;
		if ( options.disableScrollView )
		{
			// With the scroll view disabled, no padding is added and Update never auto-scrolls.
			uiScrollView.enabled=false;
		}
		//--------
		mode=Mode.Prep;
		//--------
		uiCenterOnChild=bannersTop.GetComponent<UICenterOnChild>();
		//--------
		PrepButtonObjs();
		//--------
		DownloadTextures();
	}
	// ========================================================================
	// スクロールさせるオブジェクトを作成し、並べる
	// ========================================================================
	void PrepButtonObjs()
	{
		GameObject prefabLoopBanner 
			= Torravan.BundleResource.Load<GameObject>( "Prefabs/SceneUI/SceneHome/WidgetHomeLoopBanner.prefab" );
		widgetHomeLoopBannerList=new List<WidgetHomeLoopBanner>();

		// ループするためには最低でも3つのデータが必要。
		// 足りない場合は補填する
		if ( !options.disableScrollView )
		{
			// One banner A becomes [A, A, A]; the count is then 3, so the next check does not
			// fire.
			if ( options.bannerProperties.Count==1 )
			{//!< 1つならコピー用意
				options.bannerProperties.Add( options.bannerProperties[0] );
				options.bannerProperties.Add( options.bannerProperties[0] );
			}
			// Two banners A, B become [A, B, A, B].
			if ( options.bannerProperties.Count==2 )
			{//!< 2つなら[0]用意
				options.bannerProperties.Add( options.bannerProperties[0] );
				options.bannerProperties.Add( options.bannerProperties[1] );
			}
		}
		for ( int i=0;i<options.bannerProperties.Count;i++ )
		{
			GameObject obj=NGUITools.AddChild( bannersTop, prefabLoopBanner );
			obj.name="Banner"+i;
			WidgetHomeLoopBanner script=obj.GetComponent<WidgetHomeLoopBanner>();
			// The widget keeps its property; OnClickButton reads it back because the widget is
			// also registered as the button's parameter.
			script.bannerProperty=options.bannerProperties[i];
			Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleTextureButton>(
				obj
				,OnClickButton
				,script
				);
			widgetHomeLoopBannerList.Add( script );
		}
	}
	// ========================================================================
	/// 指定のバナーテクスチャを取得する
	// ========================================================================
	Texture2D GetBannerTexture( int index )
	{
		// Expects the texture to be in ImagePool already, which AllDownloadedCB ensures before
		// PopulateBanner runs.
		return 
			Torravan.SingletonMono<Torravan.ImagePool>.instance.GetTexture( options.bannerProperties[index].GetUrl(), true );
	}
	// ========================================================================
	/// バナー要素にテクスチャを貼る
	// ========================================================================
	public void PopulateBanner()
	{
		for ( int i=0;i<options.bannerProperties.Count;i++ )
		{
			// Widget i matches property i because PrepButtonObjs built both lists in the same
			// order.
			widgetHomeLoopBannerList[i].uiTexture.mainTexture=GetBannerTexture(i);
		}
		// テクスチャが張られたので中央に表示しなおす
		loopBannerWrapContent.Setup();
		// Only from here on does Update run the auto-scroll countdown.
		mode=Mode.Normal;
	}
	// ========================================================================
	/// ボタンが押下された
	// ========================================================================
	void OnClickButton( System.Object param )
	{
		// Any parameter that is not a WidgetHomeLoopBanner is ignored, as is a missing onPressed.
		WidgetHomeLoopBanner script=param as WidgetHomeLoopBanner; 
		if ( options.onPressed!=null && script!=null )
		{
			BannerProperty prop=script.bannerProperty;
			FOX3api.ConfigRedirectType type=prop.GetRedirectType();
			// The whole BannerProperty goes out as the callback's param object.
			options.onPressed(type,prop );
		}
	}
	// ========================================================================
	/// バナー画像圧縮ファイルをＤＬする
	// ========================================================================
	public void DownloadTextures()
	{
        // Stays false until AllDownloadedCB runs.
        _isDownloadCompleted=false;//!< 未完了をマーク
		//--------
		List<string> urlList=new List<string>();
		for ( int i=0,cnt=options.bannerProperties.Count;i<cnt;i++ )
		{
			urlList.Add( options.bannerProperties[i].GetUrl() );
		}
		// Padding duplicates are included, so the array may list the same URL more than once.
		Torravan.SingletonMono<Torravan.ImagePool>.instance.PrepareDownload( urlList.ToArray() );
		Torravan.SingletonMono<Torravan.ImagePool>.instance.StartDownload( AllDownloadedCB, true );
	}
	// ========================================================================
	/// すべてのＤＬ完了時呼ばれます。
	// ========================================================================
	public void AllDownloadedCB()
	{
		// Unity's overloaded equality reports a destroyed component as null, so a download
		// finishing after teardown does nothing.
		if ( this==null )
			return;
		PopulateBanner();
        _isDownloadCompleted=true;	//!< 完了をマーク
	}
	void ClearIntervalTimer()
	{
		noInputSec=options.intervalSec;
	}
	void Update()
	{
		switch ( mode )
		{
		case Mode.Nop:
			break;
		case Mode.Prep:
			break;
		case Mode.Normal:
			// Auto-scroll needs both disableAutoScroll and disableScrollView to be false.
			if ( (options.disableAutoScroll==false) && (options.disableScrollView==false) )
			{
				if ( uiScrollView.isDragging )
				{//!< 指動かしてたら
					ClearIntervalTimer();
				}
				else if ( IsMouseOverOnBanner() )
				{//!< マウスが上に来たら
					ClearIntervalTimer();
				}
				else 
				{
					if ( CheckAutoScroll()==false )
					{
						ClearIntervalTimer();
					}
					else 
					{
						// With intervalSec 3 at 60 fps (deltaTime about 0.0167), the scroll fires
						// after roughly 180 undisturbed frames.
						noInputSec-=UnityEngine.Time.deltaTime;
						if ( noInputSec<=0 )
						{
							uiScrollView.Scroll( sclValue );
							// procRecenter runs by name sclDelayTime seconds later (0.1 by
							// default), after the scroll has moved.
							Invoke( "procRecenter", sclDelayTime );
							//--------
							ClearIntervalTimer();
						}
					}
				}
			}
			break;
		}
	}
	void procRecenter()
	{
		// A drag that began during the delay cancels the recenter.
		if ( uiScrollView.isDragging )
		{
			return;
		}
		uiScrollView.Press(true);
		uiScrollView.Press(false);
		// Snaps the nearest child banner to the centre of the panel.
		uiCenterOnChild.Recenter();
	}
	// ========================================================================
	// ========================================================================
	bool checkSwipeMask()
	{
		return NGUIDetectSwipe.IsMask();
	}
	// ========================================================================
	// ========================================================================
	bool checkShowDialog()
	{
		// A missing dialog manager counts as no dialog shown.
		if ( NGUIDialogManager.instance==null )
			return false;
		return NGUIDialogManager.instance.IsVisible();
	}
	// ========================================================================
	// コリジョンマスク
	// ========================================================================
	bool checkCollisionMask()
	{
		if ( Menu.MenuCollisionMask.instance==null )
			return false;
		return Menu.MenuCollisionMask.instance.IsOn();
	}
	// ========================================================================
	// 自動スクロール可能か
	// ========================================================================
	bool CheckAutoScroll()
	{
		// Any single blocking condition returns false; Update then resets the timer, so the
		// countdown restarts in full once the block ends.
		if ( NGUIDragDropManager.CheckDraggable()==false )
		{
			return false;
		}
		if ( checkCollisionMask() )
		{
			return false;
		}
		if ( checkSwipeMask() )
		{
			return false;
		}
		if ( checkShowDialog() )
		{
			return false;
		}
		return true;
	}
	// ========================================================================
	/// マウスカーソルがバナー上にあるか？
	// ========================================================================
	bool IsMouseOverOnBanner()
	{
		// Counts as hovering only while the primary mouse button or touch is held.
		if ( Input.GetMouseButton(0) == false )
			return false;
		//--------
		GameObject centerBannerObj=SearchCenterBanner();
		if ( centerBannerObj==null )
		{
			return false;
		}
		Vector3 worldMousePos=NGUIUtil.instance.MouseWorldPos;
		WidgetHomeLoopBanner wid = centerBannerObj.GetComponent<WidgetHomeLoopBanner>();
		if ( wid==null )
		{
			return false;
		}
		// Moves the pointer into the button parent's local space so the box test compares
		// coordinates in one space.
		Vector3 localMousePos = wid.buttonObj.transform.parent.InverseTransformPoint( worldMousePos );
        // The blocking checks are repeated here, so a hold on the banner while a dialog or mask is
        // active does not count.
        if ( NGUIUtil.CheckRectInBox( wid.buttonObj, localMousePos, wid.uiWidget )
             && NGUIDragDropManager.CheckDraggable()
             && ! checkCollisionMask()
             && ! checkSwipeMask()
             && ! checkShowDialog() 
           )
        {
			return true;
        }
		return false;
	}
	// ========================================================================
	/// バナーをセンターに持つBannerPropetyを返す
	// ========================================================================
	public BannerProperty GetCenterBannerPropety()
	{
		GameObject centerBannerObj=SearchCenterBanner();
		if ( centerBannerObj==null )
		{
			return null;
		}
		// Assumes the nearest child carries a WidgetHomeLoopBanner.
		WidgetHomeLoopBanner wid = centerBannerObj.GetComponent<WidgetHomeLoopBanner>();
		return wid.bannerProperty;
	}
	// ========================================================================
	/// GaneObjectを返す
	// ========================================================================
	GameObject SearchCenterBanner()
	{
		//--------
		Vector3[] panelCorners=uiScrollView.panel.worldCorners;
		// NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so the midpoint
		// of [0] and [2] is the panel centre.
		Vector3 centerPos=( panelCorners[2]+panelCorners[0] )*0.5f;
		//--------
		Vector3 tgPos=centerPos;
		float minDist=float.MaxValue;
		Transform tgTrn=null;
		//-------- 最も近いのを探す
		Transform objTrn=bannersTop.transform;
		int cnt=objTrn.childCount;
		for ( int i=0,le=cnt;i<le;i++ )
		{
			Transform chilTrn=objTrn.GetChild(i);
			// Inactive children are never chosen.
			if ( chilTrn.gameObject.activeInHierarchy==false )
			{//!< 見えてない奴は除く
				continue;
			}
			// Squared distance keeps the same ordering without a square root.
			float dist=Vector3.SqrMagnitude( chilTrn.position-tgPos );
			// The strict comparison keeps the earlier child when two are equally close.
			if ( dist<minDist )
			{
				minDist=dist;
				tgTrn=chilTrn;
			}
		}
		//--------
		if ( tgTrn!=null )
		{
			return tgTrn.gameObject;
		}
		return null;
	}
}
