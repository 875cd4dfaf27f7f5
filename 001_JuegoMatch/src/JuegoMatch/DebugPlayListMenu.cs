/*
 * Debug menu for choosing match settings: overwrite flag, offense or defense phase, normal or
 * reverse camera, and a start area with one of its play lists. ButtonStartArea loads the
 * MessagePack play-list table once and opens the DebugAreaSelect pitch. Closing that with a pick
 * calls UpdateAreaNoText, which clears the chosen list and rebuilds the scroll view for that area.
 * Clicking a play list starts async bundle checks for its entries and fills selectedPlayList only
 * when none are pending. downloadRemains counts the outstanding checks, and Update hides the
 * communication mark once it is zero.
 */
using UnityEngine;
using Torravan;
using System.Collections.Generic;

namespace JuegoMatch {
	public class DebugPlayListMenu : SingletonMono< DebugPlayListMenu >
	{
		// オーバライトのフラグ
		public bool				isOverWrite;
		// 攻撃/防御フェーズ
		public MatchDef.MatchPhase	phase;
		// ノーマルカメラフラグ
		public bool				isNormalCamera;


		// 選択されたプレイリスト.
		public List< string > selectedPlayList;

		// 攻撃トグルボタン
		SimpleToggleButtonBase toggleOffense;
		// 防御トグルボタン
		SimpleToggleButtonBase toggleDefense;
		// ノーマルカメラ
		SimpleToggleButtonBase toggleNormalCamera;
		// リバースカメラ
		SimpleToggleButtonBase toggleReverseCamera;

		// エリアNo表示ラベル.
		UILabel labelAreaNo;

		// プレイリスト表示ラベル.
		UILabel labelPlayList;

		// スクロールビュー.
		MenuScrollView			playListScrollView			= null;

		// 上記でパースしたデータ.
		Dictionary< int , Dictionary< int , List< string > > > allSceneList; // AreaNo , ItemNo , PlayList.
		// 上記で詳細なエリア拡大版.
		public DebugAreaSelect	debugAreaSelect;

		/// <summary>
		/// Number of bundle checks from OnClickPlayList still waiting for their callback; while it
		/// is above zero, further play-list clicks are ignored.
		/// </summary>
		int downloadRemains;

		/// <summary>
		/// Area whose lists the scroll view shows. It is set by UpdatePlayList only when
		/// allSceneList holds that area, and OnLoadItemDelegate and OnClickPlayList use it to index
		/// the table.
		/// </summary>
		int selectedAreaNo;

		// プレイリストのスクロールビュー.
		GameObject infiniteScrollView;

		// 開始エリアNoの最小値.
		readonly int startAreaNo = 1;

		public static DebugPlayListMenu Create( GameObject go )
		{
			DebugPlayListMenu comp = go.AddComponent<DebugPlayListMenu>();
			comp.Init();
			return comp;
		}

		private void Init()
		{
			isOverWrite	= false;
			phase		= MatchDef.MatchPhase.Offense;
			isNormalCamera = true;		// すみません.なんか知らんけどデフォがこっち.

			debugAreaSelect = DebugAreaSelect.Create( gameObject , this );

			// 上書きボタン
			GameObject overWrite = transform.FindChild( "OverWrite" ).gameObject;
			SimpleToggleButtonBase.Create( overWrite , OnOverWrite , isOverWrite );
			// 攻撃ボタン
			GameObject go1 = transform.FindChild( "Attack/Offense" ).gameObject;
			// Offense starts on and defense off, matching phase above; the toggle handlers below
			// make each pair act like radio buttons.
			toggleOffense = SimpleToggleButtonBase.Create( go1 , OnOffense , true );
			// 防御ボタン
			GameObject go2 = transform.FindChild( "Attack/Defense" ).gameObject;
			toggleDefense = SimpleToggleButtonBase.Create( go2 , OnDefense , false );

			// カメラボタン
			GameObject go3 = transform.FindChild( "Camera/Normal" ).gameObject;
			toggleNormalCamera = SimpleToggleButtonBase.Create( go3 , OnNormalCamera , isNormalCamera );
			GameObject go4 = transform.FindChild( "Camera/Reverse" ).gameObject;
			toggleReverseCamera = SimpleToggleButtonBase.Create( go4 , OnReverseCamera , !isNormalCamera );

			GameObject playList = transform.FindChild("LabelPlayList").gameObject;
			labelPlayList = playList.GetComponent< UILabel >();
			labelPlayList.text = string.Empty;

			GameObject areaNo = transform.FindChild("LabelAreaNo").gameObject;
			labelAreaNo = areaNo.GetComponent< UILabel >();
			// Zero is below the minimum area number 1, so the label reads "StartAreaNo:--". The
			// table is not loaded yet, so UpdatePlayList returns at once.
			UpdateAreaNoText(0);

			// ポップ.
			GameObject go5 = transform.FindChild( "ButtonStartArea" ).gameObject;
			SimpleButtonUtility.GetOrCreate< SimpleSpriteButton >( go5 , OnClickStartArea );
		}

		void UnpackAllListData()
		{
			var textAsset = BundleResource.Load< TextAsset >( "Debug/JuegoMatch/ContinuousPlayList.bytes" );
			var packer = new MsgPack.ObjectPacker();
			// The table maps area number to item number to a list of bundle names.
			allSceneList = packer.Unpack< Dictionary< int , Dictionary< int , List< string > > > >( textAsset.bytes );
		}

		public void OnLoadItemDelegate( GameObject go , int itemNumber )
		{
			// Called for each scroll item; itemNumber must be a key in the selected area's table,
			// or the lookup throws.
			var allList = allSceneList[ selectedAreaNo ];
			var list = allList[itemNumber];
			var button = SimpleButtonUtility.GetOrCreate< SimpleSpriteButton >( go , OnClickPlayList , itemNumber );
			button.SetCallbackParam( itemNumber );
			// 文字列を生成.
			var text = CreatePlayListText( list );
			button.SetLabel( text );
		}

		// UI更新.
		void UpdatePlayList( int areaNo ) // ジエンドのエリアのNo.
		{
			// An unknown area or an unloaded table leaves the current scroll view and
			// selectedAreaNo unchanged.
			if( allSceneList == null || !allSceneList.ContainsKey( areaNo ) ) {
				return;
			}
			selectedAreaNo = areaNo;
			GameObjectHelper.Destroy( infiniteScrollView );

			// スクロールビュー.
			var sceneScrollViewGo = BundleResource.Load< GameObject >( "Init/Prefabs/SceneUI/SceneJuegoMatch/Menu/ScrollView.prefab" );

			// NGUITools.AddChild resets the child's local position, so the prefab's own position
			// is put back afterwards.
			Vector3 bakPos = sceneScrollViewGo.transform.localPosition;
			GameObject obj = NGUITools.AddChild( gameObject , sceneScrollViewGo );
			obj.transform.localPosition = bakPos;
			this.infiniteScrollView = obj;
		}

		public void UpdateAreaNoText( int areaNo )
		{
			labelAreaNo.text = "StartAreaNo:";
			// For example, area 3 gives "StartAreaNo:3", while 0 or any negative number gives
			// "StartAreaNo:--".
			if( areaNo < startAreaNo ) {
				labelAreaNo.text += "--";
			} else {
				labelAreaNo.text += areaNo;
			}

			// Any earlier play-list choice is dropped, because it belonged to the previously shown
			// area.
			labelPlayList.text = string.Empty;
			selectedPlayList = null;
			// UI更新.
			UpdatePlayList( areaNo );
		}

		void Update()
		{
			// ダウンロード完了したら通信マークを消す.
			if( downloadRemains == 0 ) SingletonMono< CommMarkPanel >.instance.SetDisp( false );
		}

		public void OnOverWrite( bool flag )
		{
			isOverWrite = flag;
		}

		// 攻撃ボタンを押した時
		private void OnOffense( bool flag )
		{
			if( flag ) {
				phase = MatchDef.MatchPhase.Offense;
				toggleDefense.toggleButton.value = false;
			} else {
				// falseにはならないように。
				if( phase == MatchDef.MatchPhase.Offense ) {
					// Unticking the active button turns it back on, so one phase always stays
					// selected; a false callback from the other button is ignored because phase no
					// longer matches.
					toggleOffense.toggleButton.value = true;
				}
			}
		}

		// 守りボタンを押した時
		private void OnDefense( bool flag )
		{
			if( flag ) {
				phase = MatchDef.MatchPhase.Defense;
				toggleOffense.toggleButton.value = false;
			} else {
				// falseにはならないように。
				if( phase == MatchDef.MatchPhase.Defense ) {
					toggleDefense.toggleButton.value = true;
				}
			}
		}

		// ノーマルカメラを押した時
		private void OnNormalCamera( bool flag )
		{
			if( flag ) {
				isNormalCamera = true;
				toggleReverseCamera.toggleButton.value = false;
			} else {
				// falseにはならないように。
				if( isNormalCamera ) {
					// As with the phase pair, the active camera button cannot be switched off
					// directly.
					toggleNormalCamera.toggleButton.value = true;
				}
			}
		}
		// リバースカメラを押した時
		private void OnReverseCamera( bool flag )
		{
			if( flag ) {
				isNormalCamera = false;
				toggleNormalCamera.toggleButton.value = false;
			} else {
				// falseにはならないように。
				if( !isNormalCamera ) {
					toggleReverseCamera.toggleButton.value = true;
				}
			}
		}

		private void OnClickAreaNo( object param )
		{
			int areaNo = (int)param;
			// テキストに反映.
			UpdateAreaNoText( areaNo );
		}


		// エリアから始める.
		void OnClickStartArea( object param )
		{
			// リストデータをロードしてない.
			if( allSceneList == null ) {
				// The unpack runs synchronously, so the mark is shown and hidden within this same
				// call.
				SingletonMono< CommMarkPanel >.instance.SetDisp( true );
				UnpackAllListData();
				SingletonMono< CommMarkPanel >.instance.SetDisp( false );
			}
			debugAreaSelect.SetActive( true );
		}

		// プレイリストを押したら.
		void OnClickPlayList( object param )
		{
			// 最初に変更できないようプレイリストを空にしておく.
			labelPlayList.text = "----";
			// The selection is cleared before the pending check, so a stale list cannot be used
			// while downloads run.
			selectedPlayList = null;

			// ダウンロード待ち件数>0は処理しない.
			if( downloadRemains > 0 ) return;

			int itemNumber = (int)param;
			var allList = allSceneList[ selectedAreaNo ];
			var list = allList[itemNumber];

			// The full count is set before any request is issued, and each completion callback
			// decrements it. Three names leave 3 pending until three callbacks have arrived.
			downloadRemains = list.Count;

			for( int i=0; i<list.Count; i++ ) {
				var t = list[i];
				// Bundle path is the fixed prefix followed by the list entry.
				var bundleName = "init/matchbundles/juegoanimations/" + t;
				BundleResource.EnsureAssetBundleExistsAsync( bundleName , ()=>{
					downloadRemains--;
				} );
			}
			// The count is zero here only for an empty list or callbacks that already ran.
			// Otherwise selectedPlayList is set only by a later click, made once the count has
			// reached zero.
			if( downloadRemains > 0 )
			{
				// ダウンロードなら通信マーク出しておく.
				SingletonMono< CommMarkPanel >.instance.SetDisp( true );
				return;
			}
			// 文字列を生成.
			string text = CreatePlayListText( list );
			labelPlayList.text = text;
			selectedPlayList = list;
		}

		// 文字列を作成.
		string CreatePlayListText( List< string > list )
		{
			string playListText = string.Empty;
			// ["a","b","c"] becomes "a,b,c"; an empty list gives an empty string.
			for( int i=0; i<list.Count; i++ ) {
				playListText += list[i];
				// コンマ挿入.
				if( i < list.Count - 1 ) playListText += ",";
			}
			return playListText;
		}

		public Dictionary< int , List< string > > GetAreaSceneList( int areaNo )
		{
			// Throws if the table is not loaded yet or has no entry for areaNo.
			return allSceneList[ areaNo ];
		}

		/////////////////////////////////////////////////////////////

		public class MenuScrollView : DebugMenuScrollView
		{
			public static MenuScrollView Create( GameObject go , List< GameObject > btnList ) {
				MenuScrollView comp = go.AddComponent( typeof( MenuScrollView ) ) as MenuScrollView;
				comp.Init( btnList , true );
				return comp;
			}

			public GameObject GetGrid() { return grid; }
		}
	}

}
