/*
 * Models a tree of Photoshop layers deserialized from JSON. JsonFx fills PSRootLayer through the
 * write-only layerGroupJson property. Its setter turns each raw layer dictionary into a PSLayerSet
 * or a PSArtLayer by its type field, and each PSLayerSet recurses the same way over its own
 * layerGroup entry. Layers with no type, or with any other type, are dropped. PSLayer reads the
 * fields shared by all layers and stores x, y, width and height inside the position and size
 * vectors.
 */
namespace Torravan.PhotoshopConverter{
	using System.Collections.Generic;
	using UnityEngine;

	// blend mode -> shader
	public static class PSBlendMode{
		/// <summary>
		/// Shaders are looked up once, when the class is first used. GetShader indexes this array
		/// by the numeric blend value, so the enum's order must match the array's order.
		/// </summary>
		public static Shader[] shaders = new Shader[]{
			Shader.Find("Unlit/Transparent Colored"),
			Shader.Find("Particles/Additive"),
			Shader.Find("Particles/Multiply"),
		};
	}

	public class PSLayer {
		public PSLayer(Dictionary<string,object> json){
			type = JsonUtils.GetEnum<PSLayerTypes>(json,"type");

			prefix = JsonUtils.GetString(json,"prefix");
			name = JsonUtils.GetString(json,"name");
			blend = JsonUtils.GetEnum<PSBlendModes>(json,"blend");

			x = JsonUtils.GetNumber<float>(json,"x");
			y = JsonUtils.GetNumber<float>(json,"y");
			width = JsonUtils.GetNumber<int>(json,"width");
			height = JsonUtils.GetNumber<int>(json,"height");
		}


		public PSLayerTypes type{ get; protected set; }
		public string prefix{ get; protected set; }
		public string name{ get; protected set; }

		public PSBlendModes blend{ get; protected set; }
		public Vector3 position{ get; protected set; }
		/// <summary>
		/// The setter writes through a copy because the Vector3 property returns the struct by
		/// value.
		/// </summary>
		public float x{
			get{ return position.x; }
			protected set{ Vector3 pos = position; pos.x = value; position = pos; }
		}
		public float y{
			get{ return position.y; }
			protected set{ Vector3 pos = position; pos.y = value; position = pos; }
		}
		public Vector2 size{ get; protected set; }
		/// <summary>
		/// Stored as a float inside size and cast back to int on read.
		/// </summary>
		public int width {
			get{ return (int)size.x; }
			protected set{ Vector2 re = size; re.x = value; size = re; }
		}
		public int height{
			get{ return (int)size.y; }
			protected set{ Vector2 re = size; re.y = value; size = re; }
		}

		public Shader GetShader(){
			return PSBlendMode.shaders[(int)blend];
		}
	}

	public class PSLayerSet : PSLayer{

		public List<PSLayer> layerGroup;
		
		public PSLayerSet(Dictionary<string,object> json) : base(json){
			// A set without a layerGroup key keeps a null layerGroup, not an empty one. The value
			// must be a Dictionary array, or the cast throws.
			if( json.ContainsKey("layerGroup") ){
				layerGroup = new List<PSLayer>();
				foreach( Dictionary<string,object> layerJson in (Dictionary<string,object>[])json["layerGroup"] ){
					PSLayer layer = CreateLayer(layerJson);
					if( layer != null ){
						layerGroup.Add(layer);
					}
				}
			}
		}

		private PSLayer CreateLayer(Dictionary<string,object> json){
			if( json.ContainsKey("type") ){
				PSLayerTypes type = JsonUtils.GetEnum<PSLayerTypes>(json,"type");

				switch( type ){
				case PSLayerTypes.LayerSet :
					return new PSLayerSet(json);
				case PSLayerTypes.ArtLayer :
					return new PSArtLayer(json);
				}
			}
			return null;
		}
	}


	public class PSRootLayer{
		/// <summary>
		/// Kept out of JsonFx's reach; layerGroupJson fills it instead.
		/// </summary>
		[Pathfinding.Serialization.JsonFx.JsonIgnoreAttribute]
		public List<PSLayer> layerGroup;

		public PSRootLayer(){
		}

		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("layerGroup")]
		private List<Dictionary<string,object>> layerGroupJson{ get{ return null;} set{
				layerGroup = new List<PSLayer>();
				foreach( Dictionary<string,object> layerJson in value ){
					PSLayer layer = CreateLayer(layerJson);
					if( layer != null ){
						layerGroup.Add(layer);
					}
				}
			}
		}

		private PSLayer CreateLayer(Dictionary<string,object> json){
			if( json.ContainsKey("type") ){
				PSLayerTypes type = JsonUtils.GetEnum<PSLayerTypes>(json,"type");

				switch( type ){
				case PSLayerTypes.LayerSet :
					return new PSLayerSet(json);
				case PSLayerTypes.ArtLayer :
					return new PSArtLayer(json);
				}
			}
			return null;
		}
	}
}
