/*
 * Turns each child of the Pitch/Button node into a numbered area button, lets the user pick one
 * start area, and reports that pick to the owning DebugPlayListMenu when the close button is
 * pressed. Clicking an area only records it and recolours the labels. The menu hears about the
 * pick only on close, and only if an area was chosen. Showing and hiding is done by toggling the
 * Pitch object.
 */
using UnityEngine;
using Torravan;
using System.Collections.Generic;

namespace JuegoMatch
{
	public class DebugAreaSelect : MonoBehaviour
	{
		DebugPlayListMenu		debugPlayListMenu	= null;

		Dictionary< int , SimpleSpriteButton > buttonList = new Dictionary< int , SimpleSpriteButton >();

		/// <summary>
		/// -1 means no area picked yet; while it stays negative, OnClickClose skips the menu
		/// update.
		/// </summary>
		int						startAreaNo				= -1;

		GameObject				pitch					= null;

		public static DebugAreaSelect Create( GameObject go , DebugPlayListMenu debugPlayListMenu )
		{
			DebugAreaSelect comp = go.AddComponent<DebugAreaSelect>();
			comp.Init( debugPlayListMenu );
			return comp;
		}

		private void Init( DebugPlayListMenu debugPlayListMenu )
		{
			this.debugPlayListMenu = debugPlayListMenu;

			var go = BundleResource.Load< GameObject >( "Debug/JuegoMatch/AreaNoButton.prefab" );

			// エリアをボタンで登録.
			var poolRoot = transform.FindChild("Pitch/Button");
			for( int i=0; i<poolRoot.childCount; i++ ) {
				var t = poolRoot.GetChild(i);
				// UISprite削除.
				var sprite = t.gameObject.GetComponent<UISprite>();
				if( sprite != null ) GameObject.Destroy( sprite );
				// 画像のボタンを追加.
				var area = NGUITools.AddChild( t.gameObject , go );
				// 登録.
				int no = int.Parse( t.name );
				var button = SimpleButtonUtility.GetOrCreate< SimpleSpriteButton >( area , OnClickArea , no );
				button.SetLabel( t.name );
				buttonList[ no ] = button;
			}

			// クローズボタン.
			var closeTr = transform.FindChild("Pitch/ButtonClose");
			SimpleButtonUtility.GetOrCreate< SimpleSpriteButton >( closeTr.gameObject , OnClickClose );

			var pitchTr = transform.FindChild( "Pitch" );
			pitch = pitchTr.gameObject;
		}

		void Update ()
		{
		}

		public void SetActive( bool flag )
		{
			pitch.SetActive( flag );
		}

		void OnClickArea( object param )
		{
			int areaNo = (int)param;
			// ボタンの文字色を変更.
			foreach( var pair in buttonList ) {
				var button = pair.Value;
				button.SetLabelColor( Color.white );
			}
			// areaNo comes from the clicked button's own parameter, so it is always a key
			// registered in Init.
			var myButton = buttonList[ areaNo ];
			myButton.SetLabelColor( Color.red );
			startAreaNo = areaNo;
		}

		void OnClickClose( object param )
		{
			// 選択したエリアNoをメニューに反映する.
			if( startAreaNo >= 0 )
			{
				debugPlayListMenu.UpdateAreaNoText( startAreaNo );
			}
			pitch.SetActive( false );
		}

		public int GetStartAreaNo(){ return startAreaNo; }
	}


}
