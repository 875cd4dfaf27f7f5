/*
 * Base JsonFx converter whose CanConvert always returns false, so it converts no type by itself.
 * It gives subclasses helpers that build Vector3, Quaternion and enum values from already-parsed
 * JSON objects.
 */
using System;
using System.Collections.Generic;

using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace Torravan
{
	public class JsonConverterBase : JsonConverter
	{
		public override bool CanConvert(Type t)
		{
			return false;
		}

		public override object ReadJson(Type type, Dictionary<string, object> value)
		{
			return null;
		}

		public override Dictionary<string, object> WriteJson(Type type, object value)
		{
			return null;
		}
				
		//JSONからVector3に変換する
		public Vector3 CastVector3(Dictionary<string, object> value)
		{
			// The x, y and z keys must all be present; a missing key makes the dictionary indexer
			// throw KeyNotFoundException.
			var res = new Vector3(CastFloat(value["x"]), CastFloat(value["y"]), CastFloat(value["z"]));
			return res;
		}

		//JSONからクォータニオンに変換する
		public Quaternion CastQuaternion(Dictionary<string, object> value)
		{
			var res = new Quaternion(CastFloat(value["x"]),CastFloat(value["y"]),CastFloat(value["z"]),CastFloat(value["w"]));
			return res;
		}
		
		///JSONから enum の変換フロー
		public T CastEnum<T>(object value)
		{
			// The value must be a string that names an enum member, or the cast or Enum.Parse
			// throws.
			T res = (T)Enum.Parse(typeof(T),(string)value);
			return res;	
		}
		

	}
	
}
