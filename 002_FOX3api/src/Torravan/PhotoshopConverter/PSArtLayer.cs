/*
 * Holds one Photoshop art layer read from exported JSON and turns it into NGUI widgets. The base
 * constructor reads type, name, position and size, then this one adds draw depth and, for text
 * layers, the text, its alignment, size and colour. ToImageGameObject builds a sprite from the
 * atlas whose name equals the layer's prefix, and ToLabel builds a UILabel. Both size the widget
 * to the layer's width and height and copy its depth.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torravan.PhotoshopConverter
{
	public class PSArtLayer : PSLayer
	{
		/// <summary>
		/// Matches a CRLF pair, a lone CR, or a literal backslash followed by n.
		/// </summary>
		static System.Text.RegularExpressions.Regex LineBreakRegex = new System.Text.RegularExpressions.Regex(@"(\r\n?)|\\n");

		public PSLayerKinds kind;

		public PSArtLayer(Dictionary<string,object> json) : base(json){
			kind = JsonUtils.GetEnum<PSLayerKinds>(json,"kind");

			depth = JsonUtils.GetNumber<int>(json,"depth");

			text = JsonUtils.GetString(json,"text");
			if( text != null ){
				// 파이썬한테 simple_json 을 돌리는 과정에서 \n -> \\n 로 Encoding 됩니다.
				// 따라서 Parse 에서는 저렇게 되어있는 것들을 복원해줘야 줄바꿈을 읽을 수 있습니다.
				text = LineBreakRegex.Replace(text,"\n");

				// Alignment is read only when text exists, so image layers keep the enum's
				// default.
				textAlign = JsonUtils.GetEnum<PSTextAlignTypes>(json,"text_align");
			}
			textSize = JsonUtils.GetNumber<int>(json,"text_size");
			// The Color32 read here is converted implicitly to the Color property.
			textColor = JsonUtils.GetColor32(json,"text_color");
		}

		public int depth{ get; private set; }
		public string text{ get; private set; }
		public PSTextAlignTypes textAlign{ get; private set; }
		public int textSize{ get; private set; }
		public Color textColor{ get; private set; }

		public GameObject ToImageGameObject(GameObject parent,UIAtlas[] atlases,string textureFolder){
			// A prefix of "icons" and a name of "play" give the sprite "icons_play", looked up in
			// the atlas named "icons".
			string fileName = prefix + "_" + name;

			UIWidget output = null;
			// The first atlas whose name matches wins, and null comes back when none match.
			UIAtlas atlas = PickAtlas(atlases,prefix);
			output = ToUISprite(parent,atlas,fileName);// 이미지는 다 아틀라스를 씁니다.
			output.SetDimensions(width,height);
			output.depth = depth;

			return output.gameObject;
		}

		private UIAtlas PickAtlas(UIAtlas[] atlases,string targetName){
			foreach( UIAtlas atlas in atlases ){
				if( atlas.name == targetName ){
					return atlas;
				}
			}
			return null;
		}

		private UISprite ToUISprite(GameObject rootObject,UIAtlas atlas,string imageName){
			// The int.MaxValue depth is overwritten by the caller afterwards. A sprite that is not
			// found only logs a warning, and the widget is still returned.
			UISprite output = NGUITools.AddSprite(rootObject,atlas,imageName,int.MaxValue);
			if( !output.isValid ){
				Debug.LogWarning("Sprite not found: name=" + imageName);
			}else{
				UISpriteData spr = output.GetAtlasSprite();
				if( width == spr.width && height != spr.height ){
				}
			}
			return output;
		}

		private NGUIText.Alignment ToNGUIAlignment(PSTextAlignTypes type){
			switch( type ){
			case PSTextAlignTypes.LEFT  :return NGUIText.Alignment.Left;
			case PSTextAlignTypes.CENTER:return NGUIText.Alignment.Center;
			case PSTextAlignTypes.RIGHT :return NGUIText.Alignment.Right;
			default:return NGUIText.Alignment.Automatic;
			}
		}

		public GameObject ToLabel(GameObject parent,UILabel.Overflow overflow=UILabel.Overflow.ClampContent){
			UILabel label = NGUITools.AddChild<UILabel>(parent);
			label.text = text;
			label.overflowMethod = overflow;
			label.alignment = ToNGUIAlignment(textAlign);
			label.SetDimensions(width,height);
			label.depth = depth;
			label.fontSize = textSize;
			label.color = textColor;
			// Turned off so NGUI's bracketed colour codes in the text show as typed rather than
			// being interpreted.
			label.supportEncoding = false;
			return label.gameObject;
		}

	}
}
