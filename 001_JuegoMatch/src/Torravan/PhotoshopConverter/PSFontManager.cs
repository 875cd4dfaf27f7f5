/*
 * Registry of UIFont objects keyed by font name and kept in sorted key order, along with a default
 * system Font. Lists taken from it come out in the same order, with matching indexes, so they can
 * be passed back into the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Torravan.PhotoshopConverter
{
	public class PSFontManager {

		private SortedDictionary<string, UIFont> fonts = new SortedDictionary<string, UIFont>();

		public PSFontManager(Font defaultFont, List<string> fontKeys, List<UIFont> fonts) {
			this.defaultFont = defaultFont;

			// Pairs the two lists by index; fonts must have at least fontKeys.Count items, and a
			// repeated key throws ArgumentException.
			for(int i=0, max=fontKeys.Count; i<max; i++) {
				this.fonts.Add(fontKeys[i], fonts[i]);
			}
		}

		public Font defaultFont { get; private set; }
		
		public static Font LoadDefaultSystemFont() {
			return Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
		}

		/// <summary>
		/// The first font registered under a name is kept, and a null placeholder may be stored.
		/// </summary>
		public void AddFont(string fontName, UIFont font = null) {
			if (fonts.ContainsKey(fontName)) {
				return;
			}
			fonts.Add(fontName, font);
		}

		/// <summary>
		/// Returns null both for an unknown name and for a name registered with a null font.
		/// </summary>
		public UIFont GetFont(string fontName) {
			if (fonts.ContainsKey(fontName) == false) {
				return null;
			}
			return fonts[fontName];
		}

		public void ResetFonts() {
			// Falls back to the built-in Arial font before clearing the entries.
			defaultFont = LoadDefaultSystemFont();
			fonts.Clear();
		}

		public List<string> GetFontKeys() {
			return new List<string>(fonts.Keys);
		}

		public List<UIFont> GetFonts() {
			return new List<UIFont>(fonts.Values);
		}
	}
}
