/*
 * Builds and drives a row or column of page-indicator sprites, with a stretched background sprite
 * behind them. Create adds a child object at the given position, and Init then instantiates one
 * background and pageNum page objects from the configured prefabs. The layout spacing and
 * background size depend on the chosen direction. Every page starts in the unselected look.
 * SetPage then swaps the sprite name and size so that only the page in selectedPageNo shows the
 * selected look.
 */
using UnityEngine;
using System.Collections.Generic;

public class PagerControl : MonoBehaviour
{
	/// <summary>
	/// Set once by Init and read later by SetSpriteName for sprite names and sizes.
	/// </summary>
	private Options options = null;

	// 現在選択中にのページ番号
	public int selectedPageNo = 0;

	// 各ページ情報
	private List<Info> pageInfoTbl = null;

	// BG情報
	private Info bgInfo = null;

	[System.Serializable]
	public class Options
	{
		public Options()
		{
			pageNum					= 0;
			startPageNo				= 0;
			position				= new Vector3( 0.0f, 0.0f, 0.0f );
			selectedSpriteName		= "Btn_PageIcon01";
			noSelectedSpriteName	= "Btn_PageIcon02";
			bgSpriteName			= "Btn_PageBg";
			pagePrefabPath			= "Init/Prefabs/SceneUI/Common/SwipeFooterPagerParts.prefab";
			pageBGPrefabPath		= "Init/Prefabs/SceneUI/Common/SwipeFooterPagerParts.prefab";
			dir						= Dir.Horizontal;
			size					= new Vector2( 20.0f, 0.0f );
			selectedWidgetSize		= new Vector2( 19.0f, 12.0f);
			noSelectedWidgetSize	= new Vector2( 11.0f, 10.0f);
			bgOneSize				= new Vector2( 20.0f, 17.0f);
			bgEdgeSize				= new Vector2( 14.0f, 0.0f);
		}

		public int		pageNum;			// ページ数（必須）

		public int		startPageNo;		// 最初のページ

		public Vector3	position;			// 位置

		public string	selectedSpriteName;	// 選択中の画像名
		public string	noSelectedSpriteName;//非選択中の画像名

		public string	bgSpriteName;		// BG

		public string	pagePrefabPath;		// ページのプレハブファイル
		public string	pageBGPrefabPath;	// BGのプレハブファイル

		public Dir		dir;				// ページ並び方向

		public Vector2	size;				// ページ間サイズ
		public Vector2	selectedWidgetSize;	// 現在選択中のページのサイズ
		public Vector2	noSelectedWidgetSize;// 非選択中の大きさ

		public Vector2	bgOneSize;			// BGの1ページサイズ
		public Vector2	bgEdgeSize;			// BGの両端のサイズ
	}

	public class Info
	{
		public GameObject	obj;

		public UISprite		spr;
	}

	public enum Dir
	{
		Horizontal = 0,
		Vertical,
	};

	/// <summary>
	/// Returns null without creating anything when parent or options is null; otherwise Init builds
	/// every sprite before the component is returned.
	/// </summary>
	public static PagerControl Create( GameObject parent, Options options )
	{
		if( parent == null ) return null;
		if( options == null ) return null;

		ProfilerUtility.BeginSample( "PagerControl::Create()" );

		GameObject		go = NGUITools.AddChild( parent );
		PagerControl	com = go.AddComponent<PagerControl>();

		go.transform.localPosition = options.position;

		com.Init( options );

		ProfilerUtility.EndSample();

		return com;
	}

	/** ページ初期化 
	 *	@param	イニシャル設定
	 */
	private void Init( Options _options )
	{
		ProfilerUtility.BeginSample( "PagerControl::Init()" );

		options = _options;

		name = "PagerControl";

		// 各ページのプレハブ
		GameObject		pageRes = Torravan.BundleResource.Load<GameObject>( options.pagePrefabPath );
		// BGプレハブ
		GameObject		bgRes = Torravan.BundleResource.Load<GameObject>( options.pageBGPrefabPath );

		Vector3			startLocalPos = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3			size = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3			bgSize = new Vector3( 0.0f, 0.0f, 0.0f );
		switch( options.dir )
		{
		case Dir.Horizontal:
			size			= new Vector3( options.size.x, 0.0f, 0.0f );
			// Centres the pages on the origin. With size.x 20 and 5 pages, the start is -50 + 10 =
			// -40, so pages sit at -40, -20, 0, 20 and 40. The background is 20*5 + 14*2 = 128
			// wide and 17 high.
			startLocalPos	= new Vector3( -( options.size.x * options.pageNum ) / 2.0f + options.size.x / 2.0f, 0.0f, 0.0f );
			bgSize			= new Vector3( options.bgOneSize.x * options.pageNum + options.bgEdgeSize.x * 2.0f, options.bgOneSize.y, 0.0f );
			break;

		case Dir.Vertical:
			size			= new Vector3( 0.0f, options.size.y, 0.0f );
			// Background height is one bgOneSize.y per page plus an edge at each end; with the
			// default edge y of 0, it is just 17 per page.
			startLocalPos	= new Vector3( 0.0f, ( options.size.y * options.pageNum ) / 2.0f - options.size.y / 2.0f, 0.0f );
			bgSize			= new Vector3( options.bgOneSize.x, options.bgOneSize.y * options.pageNum + options.bgEdgeSize.y * 2.0f, 0.0f );
			break;
		}

		// BG
		bgInfo = new Info();

		bgInfo.obj = NGUITools.AddChild( this.gameObject, bgRes );
		bgInfo.obj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		bgInfo.obj.name = "pageBG";

		bgInfo.spr = bgInfo.obj.GetComponent<UISprite>();
		// Lowering the depth by one from the prefab's value draws the background beneath page
		// icons built from the same default prefab.
		bgInfo.spr.depth -= 1;
		bgInfo.spr.spriteName = options.bgSpriteName;
		// The float sizes are truncated to whole pixels by the int cast.
		bgInfo.spr.width = (int)bgSize.x;
		bgInfo.spr.height = (int)bgSize.y;

		// ページ
		pageInfoTbl = new List<Info>();

		Vector3			localPos = startLocalPos;
		for( int i = 0; i < options.pageNum; ++i )
		{
			Info		info = new Info();

			info.obj = NGUITools.AddChild( this.gameObject, pageRes );
			info.obj.transform.localPosition = localPos;
			info.obj.name = string.Format( "page{0:00}", i );

			info.spr = info.obj.GetComponent<UISprite>();

			pageInfoTbl.Add( info );

			// Every page starts unselected, and the SetPage call after the loop marks the start
			// page.
			SetSpriteName( i, false );

			localPos += size;
		}

		// 表示するページの初期化
		this.selectedPageNo = options.startPageNo;
		SetPage( options.startPageNo );

		ProfilerUtility.EndSample();
	}

	/**
	 *	指定のページのスプライトを選択状態・非選択状態を変更する
	 * @param[in]	idx　配列番号
	 * @param[in]	bSelected	true:選択状態　false:未選択
	 */
	private void SetSpriteName( int idx, bool bSelected )
	{
		// Out-of-range indices are ignored silently, leaving all sprites unchanged.
		if( pageInfoTbl != null && idx >= 0 && idx < pageInfoTbl.Count )
		{
			if( bSelected == true )
			{
				pageInfoTbl[ idx ].spr.spriteName = options.selectedSpriteName;
				pageInfoTbl[ idx ].spr.width		= (int)options.selectedWidgetSize.x;
				pageInfoTbl[ idx ].spr.height		= (int)options.selectedWidgetSize.y;
			}
			else
			{
				pageInfoTbl[ idx ].spr.spriteName = options.noSelectedSpriteName;
				pageInfoTbl[ idx ].spr.width		= (int)options.noSelectedWidgetSize.x;
				pageInfoTbl[ idx ].spr.height		= (int)options.noSelectedWidgetSize.y;
			}
		}
	}

	// ページを切り替える
	public void SetPage( int pageNo )
	{
		// A page number outside 0 to Count-1 leaves both the sprites and selectedPageNo unchanged.
		if( pageNo < 0 ) return;
		if( pageNo >= pageInfoTbl.Count ) return;

		ProfilerUtility.BeginSample( "PagerControl::SetPage()" );

		// 現状表示中のページを通常画像に戻す
		SetSpriteName( selectedPageNo, false );

		// 新しいページを選択状態に
		SetSpriteName( pageNo, true );

		selectedPageNo = pageNo;

		ProfilerUtility.EndSample();
	}
}
