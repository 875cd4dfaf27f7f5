/*
 * Keeps fonts keyed by name in sorted order, plus one default Unity font. The constructor pairs
 * fontKeys[i] with fonts[i], so fonts must be at least as long as fontKeys, and a duplicate key
 * throws from Add. GetFontKeys and GetFonts return copies in the same key order, so their entries
 * line up by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torravan.PhotoshopConverter{
	
	public class PSFontManager{
		private SortedDictionary<string,UIFont> fonts = new SortedDictionary<string, UIFont>();

		public PSFontManager(Font defaultFont,List<string> fontKeys,List<UIFont> fonts){
			this.defaultFont = defaultFont;
			for( int i=0,ii=fontKeys.Count; i<ii; i++ ){
				this.fonts.Add(fontKeys[i],fonts[i]);
			}
		}

		public Font defaultFont{ get; private set; }

		public static Font LoadDefaultSystemFont(){
			return Resources.GetBuiltinResource(typeof(Font),"Arial.ttf") as Font;
		}

		/// <summary>
		/// The first entry for a name is kept. A null font can be stored as a placeholder.
		/// </summary>
		public void AddFont(string fontName,UIFont font=null){
			if( fonts.ContainsKey(fontName) ){
				return;// 이미 폰트가 있는데 왜 또?
			}
			fonts.Add(fontName,font);
		}

		/// <summary>
		/// Null can mean either an unknown name or a name stored without a font.
		/// </summary>
		public UIFont GetFont(string fontName){
			if( !fonts.ContainsKey(fontName) ){
				return null;
			}
			return fonts[fontName];// 'tis may be null
		}

		public void ResetFonts(){
			defaultFont = LoadDefaultSystemFont();
			fonts.Clear();
		}

		public List<string> GetFontKeys(){
			return new List<string>(fonts.Keys);
		}

		public List<UIFont> GetFonts(){
			return new List<UIFont>(fonts.Values);
		}
	}
}
