/*
 * Turns a layer-tree JSON asset into objects. JsonFx creates a PSRootLayer, whose layerGroup
 * setter builds a typed layer for each entry. Group layers recurse into their own layerGroup. Each
 * layer reads its common fields (type, prefix, name, blend, position, size) through JsonUtils, so
 * a missing field falls back to a default. Art layers add depth and text data, and can put an NGUI
 * UISprite or UILabel under a given parent.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

namespace Torravan.PhotoshopConverter
{
	public static class PSBlendMode {
		/// <summary>
		/// The order matches PSBlendModes, because GetShader indexes this array by the enum's
		/// integer value; Shader.Find returns null for a shader that isn't found.
		/// </summary>
		public static Shader[] shaders = {
			Shader.Find("Unlit/Transparent Colored"),
			Shader.Find("Particles/Additive"),
			Shader.Find("Particles/Multiply"),
		};
	}

	public enum PSBlendModes {
		NORMAL,
		ADD,
		MULTIPLY
	}

	public enum PSLayerTypes
	{
		LayerSet,
		ArtLayer
	}

	public enum PSLayerKinds
	{
		SMARTOBJECT,
		TEXT
	}

	public enum PSTextAlignTypes
	{
		LEFT,
		CENTER,
		RIGHT
	}

	public struct PSConstants
	{
		public struct Core
		{
			public const string PhotoshopConverter = "PhotoshopConverter";
		}
		
		public struct Json
		{
			public const string Blend = "blend";
			public const string Depth = "depth";
			public const string Height = "height";
			public const string Kind = "kind";
			public const string LayerGroup = "layerGroup";
			public const string Name = "name";
			public const string Prefix = "prefix";
			public const string Text = "text";
			public const string TextAlign = "text_align";
			public const string TextColor = "text_color";
			public const string TextSize = "text_size";
			public const string Type = "type";
			public const string TypeName = "typename";
			public const string Width = "width";
			public const string X = "x";
			public const string Y = "y";
		}
	}

	public class PSJsonParser
	{
		public PSJsonParser() { }

		public static PSRootLayer Parse(TextAsset json)
		{
			if(json == null) return null;
			// Deserialization fills the layers through the private layerGroupJson setter rather
			// than through the public field.
			return JsonReader.Deserialize<PSRootLayer>(json.text);
		}
	}

	public class PSLayer
	{
		public PSLayer(Dictionary<string, object> json)
		{
			// A missing or unknown type or blend name becomes the enum's first member, LayerSet or
			// NORMAL.
			type = JsonUtils.GetEnum<PSLayerTypes>(json, PSConstants.Json.Type);
			prefix = JsonUtils.GetString(json, PSConstants.Json.Prefix);
			name = JsonUtils.GetString(json, PSConstants.Json.Name);
			blend = JsonUtils.GetEnum<PSBlendModes>(json, PSConstants.Json.Blend);
			x = JsonUtils.GetNumber<float>(json, PSConstants.Json.X);
			y = JsonUtils.GetNumber<float>(json, PSConstants.Json.Y);
			width = JsonUtils.GetNumber<int>(json, PSConstants.Json.Width);
			height = JsonUtils.GetNumber<int>(json, PSConstants.Json.Height);
		}
		
		public PSLayerTypes type { get; protected set; }
		public string prefix { get; protected set; }
		public string name { get; protected set; }
		public PSBlendModes blend { get; protected set; }
		
		/// <summary>
		/// These two structs hold the geometry. x, y, width and height copy the struct, change one
		/// component and write it back, because a component of a struct returned by a property
		/// can't be assigned in place.
		/// </summary>
		public Vector3 position { get; protected set; }
		public float x { get { return position.x; } protected set { var p = position; p.x = value; position = p; } }
		public float y { get { return position.y; } protected set { var p = position; p.y = value; position = p; } }
		
		public Vector2 size { get; protected set; }
		/// <summary>
		/// The getters truncate to int, so a stored width of 10.9 reads as 10.
		/// </summary>
		public int width { get { return (int)size.x; } protected set { var s = size; s.x = value; size = s; } }
		public int height { get { return (int)size.y; } protected set { var s = size; s.y = value; size = s; } }

		public Shader GetShader() {
			return PSBlendMode.shaders[(int)blend];
		}
	}

	public class PSLayerSet : PSLayer
	{
		public List<PSLayer> layerGroup;

		public PSLayerSet(Dictionary<string, object> json) : base (json)
		{
			// layerGroup stays null when the key is absent, and the cast requires the parser to
			// have produced a Dictionary<string, object>[].
			if(json.ContainsKey(PSConstants.Json.LayerGroup)) {
				layerGroup = new List<PSLayer>();
				foreach(var o in (Dictionary<string, object>[])json[PSConstants.Json.LayerGroup]) {
					var l = CreateLayer(o);
					if(l != null) {
						layerGroup.Add(l);
					}
				}
			}
		}

		/// <summary>
		/// Returns null only when the type key is absent. A null or unrecognised type name falls
		/// back to LayerSet through GetEnum, so it is built as a group.
		/// </summary>
		private PSLayer CreateLayer(Dictionary<string, object> json) {
			if(json.ContainsKey(PSConstants.Json.Type)) {
				var type = JsonUtils.GetEnum<PSLayerTypes>(json, PSConstants.Json.Type);
				switch(type) {
				case PSLayerTypes.LayerSet:
					return new PSLayerSet(json);
				case PSLayerTypes.ArtLayer:
					return new PSArtLayer(json);
				}
			}
			return null;
		}
	}

	public class PSArtLayer : PSLayer
	{
		/// <summary>
		/// Matches CRLF, a lone CR, or the two characters backslash and n, so "A\\nB" becomes "A"
		/// plus a newline plus "B".
		/// </summary>
		private static System.Text.RegularExpressions.Regex LineBreakRegex =
			new System.Text.RegularExpressions.Regex(@"(\r\n?)|\\n");
		public PSLayerKinds kind;
		
		public PSArtLayer(Dictionary<string, object> json) : base (json)
		{
			kind = JsonUtils.GetEnum<PSLayerKinds>(json, PSConstants.Json.Kind);
			depth = JsonUtils.GetNumber<int>(json, PSConstants.Json.Depth);
			text = JsonUtils.GetString(json, PSConstants.Json.Text);
			// Alignment is read only for text layers; otherwise it stays LEFT.
			if(text != null) {
				text  = LineBreakRegex.Replace(text, "\n");
				textAlign = JsonUtils.GetEnum<PSTextAlignTypes>(json, PSConstants.Json.TextAlign);
			}
			textSize = JsonUtils.GetNumber<int>(json, PSConstants.Json.TextSize);
			// Alpha is always 0xff, whatever the JSON holds; a missing colour becomes zeroed
			// transparent black after conversion to Color.
			textColor = JsonUtils.GetColor32(json, PSConstants.Json.TextColor);
		}

		public int depth { get; private set; }
		public string text { get; private set; }
		public PSTextAlignTypes textAlign { get; private set; }
		public int textSize { get; private set; }
		public Color textColor { get; private set; }

		/// <summary>
		/// The sprite name joins prefix and name, and the atlas is the one whose name equals
		/// prefix. For example, prefix "btn" and name "ok" look up "btn_ok" in atlas "btn".
		/// </summary>
		public GameObject ToImageGameObject(GameObject parent, UIAtlas[] atlases, string textureFolder)
		{
			var imageName = prefix + "_" + name;
			UIWidget sprite = null;

			var atlas = PickAtlas(atlases, prefix);

			sprite = ToUISprite(parent, atlas, imageName);
			sprite.SetDimensions(width, height);
			sprite.depth = depth;
			return sprite.gameObject;
		}

		/// <summary>
		/// Returns the first atlas with the matching name, or null when none matches.
		/// </summary>
		private UIAtlas PickAtlas(UIAtlas[] atlases, string targetName) {
			foreach(var atlas in atlases) {
				if(atlas.name == targetName) {
					return atlas;
				}
			}
			return null;
		}

		private UISprite ToUISprite(GameObject rootObject, UIAtlas atlas, string imageName)
		{
			var sprite = rootObject.AddSprite(atlas, imageName);
			// An invalid sprite is still returned after the warning, so the caller always gets an
			// object to size.
			if(sprite.isValid == false)
			{
				Debug.LogWarning ("Sprite not found: name=" + imageName);
			}
			else
			{
				sprite.GetAtlasSprite();
			}
			return sprite;
		}

		private NGUIText.Alignment ToNGUIAlignment(PSTextAlignTypes type) {
			switch(type) {
			case PSTextAlignTypes.LEFT:
				return NGUIText.Alignment.Left;
			case PSTextAlignTypes.CENTER:
				return NGUIText.Alignment.Center;
			case PSTextAlignTypes.RIGHT:
				return NGUIText.Alignment.Right;
			}
			// Reached only for an integer cast outside the three declared members.
			return NGUIText.Alignment.Automatic;
		}

		public GameObject ToLabel(GameObject parent, UILabel.Overflow overflow = UILabel.Overflow.ClampContent)
		{
			var label = parent.AddChild<UILabel>();
			label.text = text;
			label.overflowMethod = overflow;
			label.alignment = ToNGUIAlignment(textAlign);
			label.SetDimensions(width, height);
			label.depth = depth;
			label.fontSize = textSize;
			label.color = textColor;
			// With encoding off, the text is shown literally and NGUI markup such as colour codes
			// is not parsed.
			label.supportEncoding = false;
			// The font changer is added before the font is picked, because its fontType chooses
			// the font.
			var changer = label.gameObject.AddComponent<NGUIChangeFontUILabel>();
			label.trueTypeFont = Menu.FontSelect.GetNowFont(changer.fontType);
			label.gameObject.AddComponent<NGUILocalize>();
			return label.gameObject;
		}
	}

	public class PSRootLayer
	{
		public PSRootLayer() { }

		/// <summary>
		/// Maps the JSON "layerGroup" key onto this property. The getter returns null, so nothing
		/// is written back, and a null value in the JSON makes the setter's foreach throw.
		/// </summary>
		[JsonName(PSConstants.Json.LayerGroup)]
		private List<Dictionary<string, object>> layerGroupJson {
			get { return null; }
			set { 
				layerGroup = new List<PSLayer>();
				foreach(var o in value) {
					var l = CreateLayer(o);
					if(l != null) {
						layerGroup.Add(l);
					}
				}
			}
		}

		/// <summary>
		/// Kept out of deserialization so that only the converting setter fills it.
		/// </summary>
		[JsonIgnore]
		public List<PSLayer> layerGroup;

		private PSLayer CreateLayer(Dictionary<string, object> json) {
			if(json.ContainsKey(PSConstants.Json.Type)) {
				var type = JsonUtils.GetEnum<PSLayerTypes>(json, PSConstants.Json.Type);
				switch(type) {
				case PSLayerTypes.LayerSet:
					return new PSLayerSet(json);
				case PSLayerTypes.ArtLayer:
					return new PSArtLayer(json);
				}
			}
			return null;
		}
	}
}
