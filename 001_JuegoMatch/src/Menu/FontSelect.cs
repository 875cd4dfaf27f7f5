/*
 * Picks and caches one font for each of three slots according to the current language. Each slot
 * keeps a resolved resource path, a loaded Font and a reload flag. GetNowFontN returns the cached
 * font until a reload is wanted. A new load happens only when the path is empty. The path then
 * comes from GetFontNPath, which maps the LocalizationProxy language to the JP, US or ZH_Hant
 * path, and the font is loaded through BundleResource. SetReloadFontFlag marks all three slots and
 * clears their paths, so the next request resolves and loads again.
 */
using UnityEngine;
using System;
using Torravan;


namespace Menu
{
	/// <summary>
	/// Fontに関わるコードをまとめてあるクラス
	///
	/// 端末のロケールに合わせて、最適なフォントを指定したい
	/// 欧米だと例のフォント、日本だとトゥーンゴシックがよい
	///
	/// このクラスがだからといって実体を保持するわけではないので、
	/// 呼び出しの都度Fontを参照するようにすること
	/// </summary>
	public static class FontSelect
	{
		/// <summary>
		/// Slot 1 serves FontType.UIDynamic, slot 2 serves AnimWestern and slot 3 serves AnimLocal,
		/// as routed by GetNowFont.
		/// </summary>
		public static bool bReloadFont1;
		public static bool bReloadFont2;
        public static bool bReloadFont3;

		public static string NowFont1Path;
		public static string NowFont2Path;
        public static string NowFont3Path;

		public static Font NowFont1;
		public static Font NowFont2;
        public static Font NowFont3;

        public static string Font1PathJP = "Font/TT_RodinNTLG-B";       
        public static string Font2PathJP = "Font/FOT-AlidoBold";
        public static string Font3PathJP = "Font/Animation/TT_UDKakugo_Large-B";

		public static string Font1PathUS = "Font/FOT-AlidoBold";
        public static string Font2PathUS = "Font/FOT-AlidoBold";
        public static string Font3PathUS = "Font/FOT-AlidoBold";
		
		public static string Font1PathZH_Hant = "Font/AscenderUni_stripped";
        public static string Font2PathZH_Hant = "Font/FOT-AlidoBold";
        public static string Font3PathZH_Hant = "Font/AscenderUni_stripped";

		public enum FontType
		{
			UIDynamic = 0,				// UI、動的なフォント用
			AnimWestern = 1,            // アニメーションデータ、洋
			AnimLocal = 2,				// アニメーションデータ、和
		}

		/// <summary>
		/// フォントが切り替わってリロードが必要になった際に行う
		/// </summary>
		public static void SetReloadFontFlag()
		{
			// 念の為
			FontSelect.bReloadFont1 = true;
			// Clearing the path is what sends the next GetNowFontN into its load branch; setting
			// the flag alone only skips the early return.
			FontSelect.NowFont1Path = null;

			FontSelect.bReloadFont2 = true;
			FontSelect.NowFont2Path = null;

            FontSelect.bReloadFont3 = true;
            FontSelect.NowFont3Path = null;
		}

		/// <summary>
		/// 現在の言語を取得する（Localizationが無い場合はeng）
		/// </summary>
		public static FoxLocalization.Language GetLanguage()
		{
			// With no LocalizationProxy instance the language falls back to eng, which selects the
			// US paths.
			if( LocalizationProxy.instance == null )
			{
				return FoxLocalization.Language.eng;
			}
			return LocalizationProxy.instance.CurrentLanguage;
		}


		/// <summary>
		/// 向いているLanguageから参照するフォントの名前を返すヘルパー関数
		/// </summary>
		public static string GetFont1Path()
		{
			var lang = GetLanguage();
			// th and eng share the US path. Any language not listed falls out of the switch to the
			// same US path.
			switch( lang )
			{
				case FoxLocalization.Language.th:
				case FoxLocalization.Language.eng: return Font1PathUS;
				case FoxLocalization.Language.jpn: return Font1PathJP;
				case FoxLocalization.Language.zh_hant: return Font1PathZH_Hant;
			}

			return Font1PathUS;
		}


		/// <summary>
		/// 向いているLanguageから参照するフォントの名前を返すヘルパー関数
		/// </summary>
		public static string GetFont2Path()
		{
			var lang = GetLanguage();
			switch( lang )
			{
				case FoxLocalization.Language.th:
				case FoxLocalization.Language.eng: return Font2PathUS;
				case FoxLocalization.Language.jpn: return Font2PathJP;
				case FoxLocalization.Language.zh_hant: return Font2PathZH_Hant;
			}

			return Font2PathUS;
		}


		/// <summary>
		/// 向いているLanguageから参照するフォントの名前を返すヘルパー関数
		/// </summary>
		public static string GetFont3Path()
		{
			var lang = GetLanguage();
			switch( lang )
			{
				case FoxLocalization.Language.th:
				case FoxLocalization.Language.eng: return Font3PathUS;
				case FoxLocalization.Language.jpn: return Font3PathJP;
				case FoxLocalization.Language.zh_hant: return Font3PathZH_Hant;
			}

			return Font3PathUS;
		}



		/// <summary>
		/// Menu上で参照する現在のFont
		/// 適切なフォントを指定してくれる様になっている
		/// </summary>
		public static Font GetNowFont( FontType fontType )
		{
			// Values outside the three enum members return null.
			switch( fontType )
			{
				case FontType.UIDynamic:	return GetNowFont1();
				case FontType.AnimWestern:	return GetNowFont2();
				case FontType.AnimLocal:	return GetNowFont3();
				default:					return null;
			}
		}


		/// <summary>
		/// GetNowFontのみ
		/// </summary>
		public static Font GetNowFont1()
		{
			// The cached font is returned only while one is loaded and no reload is flagged for
			// this slot.
			if( NowFont1 && !bReloadFont1 )
			{
				return NowFont1;
			}

			// Loading happens only inside this branch, so a flagged reload takes effect once
			// SetReloadFontFlag has cleared the path. The flag is cleared only after a load is
			// attempted.
			if( String.IsNullOrEmpty( NowFont1Path ) )
			{
				// 一度もGetNowFontに触っていない場合

				NowFont1Path = GetFont1Path();
				// An empty resolved path returns null and leaves the path empty, so the next call
				// resolves it again.
				if( String.IsNullOrEmpty( NowFont1Path ) )
				{
					return null;
				}

				NowFont1 = BundleResource.Load<Font>( NowFont1Path );
				bReloadFont1 = false;
			}

			return NowFont1;
		}

		/// <summary>
		/// GetNowFontのみ
		/// </summary>
		public static Font GetNowFont2()
		{
			if( NowFont2 && !bReloadFont2 )
			{
				return NowFont2;
			}

			if( String.IsNullOrEmpty( NowFont2Path ) )
			{
				// 一度もGetNowFontに触っていない場合

				NowFont2Path = GetFont2Path();
                if( String.IsNullOrEmpty( NowFont2Path ) )
                {
                    return null;
                }
												 
				NowFont2 = BundleResource.Load<Font>( NowFont2Path );
				bReloadFont2 = false;
			}

			return NowFont2;
		}

        /// <summary>
        /// GetNowFontのみ
        /// </summary>
		public static Font GetNowFont3()
		{
			if( NowFont3 && !bReloadFont3 )
			{
				return NowFont3;
			}

			if( String.IsNullOrEmpty( NowFont3Path ) )
			{
				// 一度もGetNowFontに触っていない場合

				NowFont3Path = GetFont3Path();
                if( String.IsNullOrEmpty( NowFont3Path ) )
                {   
                    return null;
                }
                
                NowFont3 = BundleResource.Load<Font>( NowFont3Path );
                bReloadFont3 = false;
            }

			return NowFont3;
		}
	}
}
