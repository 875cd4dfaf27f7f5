/*
 * Deserializes a TextAsset's text into a PSRootLayer with JsonFx; a null asset gives null.
 */
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace Torravan.PhotoshopConverter
{
	public class PSJsonParser{
		public PSJsonParser () {
		}

		public static PSRootLayer Parse(TextAsset json){
			return json == null ? null : JsonReader.Deserialize<PSRootLayer>(json.text);
		}
	}
}
