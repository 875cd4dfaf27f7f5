/*
 * Debug menu for rendering quality: a toggle that disables depth of field, texture resolution,
 * shadow quality and target frame rate. Init records the current masterTextureLimit and quality
 * level. It then wires each button with an integer parameter, which the handler applies to
 * QualitySettings or Application.targetFrameRate and shows in a label. Shadow buttons offset from
 * the quality level read at start, and the texture limit is reapplied after every level change.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	public class DebugQualityMenu : SingletonMono< DebugQualityMenu >
	{
		// 被写界深度の無効化
		public bool isIgnoreDOF;
		// スクロールビュー
		UIScrollView			scrollView;
		// 画像サイズ倍率ラベル
		UILabel	labelTextureReso;
		// 影の品質表示ラベル
		UILabel labelShadowReso;
		// フレームレート表示ラベル
		UILabel labelFrameRate;
		// テクスチャ解像度
		int textureReso;
		// 影の品質
		int qualityIndex;

		public static DebugQualityMenu Create( GameObject go )
		{
			DebugQualityMenu comp = go.AddComponent<DebugQualityMenu>();
			comp.Init();
			return comp;
		}

		private void Init()
		{
			isIgnoreDOF		= false;
			// masterTextureLimit 0 is full size, and each step halves texture resolution.
			textureReso		= QualitySettings.masterTextureLimit;
			// Captured once; shadow choices are always offset from this starting level, not from
			// the level currently applied.
			qualityIndex	= QualitySettings.GetQualityLevel();

			GameObject dof = transform.FindChild( "IgnoreDOF" ).gameObject;
			SimpleToggleButtonBase.Create( dof , OnIgnoreDOF , isIgnoreDOF );

			GameObject go = transform.FindChild( "TextureReso/Label" ).gameObject;
			labelTextureReso = go.GetComponent<UILabel>();
			UpdateTextureReso( textureReso );
			// 倍率ボタン Full.
			GameObject go2 = transform.FindChild( "TextureReso/ButtonFull" ).gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go2 , OnClickTextureReso , 0 );
			// 倍率ボタン Half.
			GameObject go3 = transform.FindChild( "TextureReso/ButtonHalf" ).gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go3 , OnClickTextureReso , 1 );
			// 倍率ボタン Quarter.
			GameObject go4 = transform.FindChild( "TextureReso/ButtonQuarter" ).gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go4 , OnClickTextureReso , 2 );
			// 倍率ボタン Eighth.
			GameObject go5 = transform.FindChild( "TextureReso/ButtonEighth" ).gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go5 , OnClickTextureReso , 3 );

			GameObject go6 = transform.FindChild( "ShadowReso/Label" ).gameObject;
			labelShadowReso= go6.GetComponent<UILabel>();
			// The label reads "High" until a shadow button is pressed.
			UpdateShadowReso( 0 );
			// 影ボタン High.
			GameObject go7 = transform.FindChild( "ShadowReso/ButtonHigh" ).gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go7 , OnClickShadowReso , 0 );
			// 影ボタン Middle.
			GameObject go8 = transform.FindChild( "ShadowReso/ButtonMiddle" ).gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go8 , OnClickShadowReso , 1 );
			// 影ボタン low.
			GameObject go9 = transform.FindChild( "ShadowReso/ButtonLow" ).gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go9 , OnClickShadowReso , 2 );

			GameObject go10 = transform.FindChild( "FrameRate/Label" ).gameObject;
			labelFrameRate= go10.GetComponent<UILabel>();
			// The label reads 60fps until a frame-rate button sets targetFrameRate.
			UpdateFrameRate( 60 );
			// フレームレートボタン 60/50/40/30fps
			foreach( int i in new int[]{ 60 , 50 , 40 , 30 } )
			{
				// Children must be named Button60, Button50, Button40 and Button30; the same
				// number is passed as the click parameter.
				GameObject go11 = transform.FindChild( "FrameRate/Button" + i ).gameObject;
				SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go11 , OnClickFrameRate , i );
			}
		}

		// フレームレート表示を変更
		void UpdateFrameRate( int frameRate )
		{
			labelFrameRate.text = "Frame Rate (" + frameRate + "fps)";
		}
		// テクスチャ解像度表示を変更
		void UpdateTextureReso( int textrueReso )
		{
			// 文字列の変更
			string str = string.Empty;
			// Values outside 0–3 leave str empty, giving "Texture Reso ()".
			switch( textrueReso ) {
			case 0:	str = "1"; break;
			case 1:	str = "1/2"; break;
			case 2:	str = "1/4"; break;
			case 3:	str = "1/8"; break;
			}
			labelTextureReso.text = "Texture Reso (" + str + ")";
		}
		// 影の品質表示変更
		void UpdateShadowReso( int shadowReso )
		{
			// 文字列の変更
			string str = string.Empty;
			// Values outside 0–2 leave str empty, giving "Shadow Reso ()".
			switch( shadowReso ) {
			case 0:	str = "High"; break;
			case 1:	str = "Mid"; break;
			case 2:	str = "Low"; break;
			}
			labelShadowReso.text = "Shadow Reso (" + str + ")";
		}

		void Update()
		{
		}

		// 被写界深度フラグ更新
		public void OnIgnoreDOF( bool flag )
		{
			isIgnoreDOF = flag;	// フラグ更新
			// ポストエフェクトを切る
			if( flag ) SingletonMono< JuegoCameraManager >.instance.SetPostEffectEnable( false );
		}
		// テクスチャ解像度ボタン
		private void OnClickTextureReso( object param )
		{
			int no = (int)param;
			// テクスチャ解像度を変更
			textureReso = no;
			// The Quarter button passes 2, so textures load at 1/4 size.
			QualitySettings.masterTextureLimit = textureReso;
			// 表示変更
			UpdateTextureReso( textureReso );
		}
		// 影の品質変更ボタン
		private void OnClickShadowReso( object param )
		{
			int no = (int)param;
			// 影の品質変更
			QualitySettings.SetQualityLevel( qualityIndex + no + 1 );
			// 品質変更後にテクスチャ解像度を再設定
			QualitySettings.masterTextureLimit = textureReso;
			// 表示変更
			UpdateShadowReso( no );
		}
		// フレームレートを変更
		private void OnClickFrameRate( object param )
		{
			int frameRate		= (int)param;
			Application.targetFrameRate	= frameRate;
			// 表示変更
			UpdateFrameRate( frameRate );
		}
	}
}
