/*
 * Reads typed values out of a parsed JSON object held as a string-to-object dictionary, and
 * returns a default value when the key is missing or null. Each Get method first asks IsEmpty,
 * then casts or converts the stored value. Numbers go through Convert.ChangeType, so a stored long
 * can come back as an int or a float. Arrays arrive with varying element types, so ToNumberArray
 * checks the runtime array type before converting each item, and the colour and vector helpers
 * build on it by reading the first three elements.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Torravan
{
	public class JsonUtils
	{
		public JsonUtils () { 
		}

		/*
		 * кастомные методы чтобы облегчить жизнь при парсинге. если добавить рассширение метода(не можем, .net 2.0) то можно добавить такие надстройки
		 * на типичные операции. а так надо выносить сюда
		 * */
		public static string GetString(Dictionary<string,object> json, string key){if( IsEmpty(json,key) ){ return null; } return (string)json[key]; }
		/// <summary>
		/// A plain cast, so a stored value that is not a bool throws InvalidCastException instead
		/// of giving false.
		/// </summary>
		public static bool GetBoolean(Dictionary<string,object> json, string key){if( IsEmpty(json,key) ){ return false; } return (bool)json[key]; }
		/// <summary>
		/// A missing key gives 0. A stored double becomes an int by rounding, not truncating, so
		/// 2.6 comes back as 3.
		/// </summary>
		public static T GetNumber<T>(Dictionary<string,object> json, string key) where T : struct {if( IsEmpty(json,key) ){ return default(T); } return ToNumber<T>(json[key]); }
		/// <summary>
		/// Only a string that matches one of T's names is parsed. Any other string, including a
		/// numeric one such as "1", gives default(T), so Enum.Parse never sees a value it would
		/// reject.
		/// </summary>
		public static T GetEnum<T>(Dictionary<string,object> json, string key,bool ignoreCase=false) {
			if( IsEmpty(json,key) ){ return default(T); }

			StringComparison stringComparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			string[] names = Enum.GetNames(typeof(T));
			foreach( string name in names ){
				if( string.Equals((string)json[key],name,stringComparison) ){
					return (T)Enum.Parse(typeof(T),(string)json[key],ignoreCase);
				}
			}
			return default(T);
		}

		/*
		 * массивы без указания размера.
		 * приходится перебирать тип, потому что массивы приходят с разным типом элементов
		 * */
		private static List<T> ToNumberArray<T>(object o) where T : struct {
			List<T> converted = new List<T>();
			// Typed arrays are matched exactly because an int[] cannot be cast to object[]. Any
			// other runtime type, such as an object[] holding both ints and doubles, falls to the
			// last branch.
			Type type = o.GetType();
			if( type == typeof(int[]) ){
				foreach( int item in (int[])o ){
					converted.Add(ToNumber<T>(item));
				}
			}else if( type == typeof(long[]) ){
				foreach( long item in (long[])o ){
					converted.Add(ToNumber<T>(item));
				}
			}else if( type == typeof(float[]) ){
				foreach( float item in (float[])o ){
					converted.Add(ToNumber<T>(item));
				}
			}else if( type == typeof(double[]) ){
				foreach( double item in (double[])o ){
					converted.Add(ToNumber<T>(item));
				}
			}else{
				foreach( object item in (object[])o ){
					converted.Add(ToNumber<T>(item));
				}
			}
			return converted;
		}

		/// <summary>
		/// Unboxes each element directly without conversion, so each element's runtime type must be
		/// exactly T.
		/// </summary>
		private static List<T> ToObjectArray<T>(object o) where T : struct {
			List<T> converted = new List<T>();
			foreach( object item in (object[])o ){
				converted.Add((T)item);
			}
			return converted;
		}

		/// <summary>
		/// A missing or null key gives an empty list, never null. Numeric element types are
		/// converted, and other structs such as bool are unboxed as they are.
		/// </summary>
		public static List<T> GetArray<T>(Dictionary<string,object> json,string key) where T : struct {
			if( IsEmpty(json,key) ){ return new List<T>(); }

			Type type = typeof(T);
			if( type == typeof(int) || type == typeof(long) || type == typeof(float) || type == typeof(double)
				|| type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort)
				|| type == typeof(uint) || type == typeof(ulong) || type == typeof(decimal) ){
				return ToNumberArray<T>(json[key]);
			}
			return ToObjectArray<T>(json[key]);
		}

		/// <summary>
		/// Alpha comes from the argument, not the JSON. The array [1, 0.5, 0] with the default
		/// alpha gives opaque orange.
		/// </summary>
		public static Color GetColor(Dictionary<string,object> json, string key, float alpha=1f) {
			if( IsEmpty(json,key) ){ return default(Color); }
			return ToColor(json[key],alpha);
		}

		/// <summary>
		/// Each element is converted to byte, so a value above 255 makes Convert throw
		/// OverflowException. A missing key gives all-zero, fully transparent black.
		/// </summary>
		public static Color32 GetColor32(Dictionary<string,object> json, string key, byte alpha=255) {
			if( IsEmpty(json,key) ){ return default(Color32); }
			return ToColor32(json[key],alpha);
		}

		/*
		 * не даем преобразовать вещи к стрингу. хотя можно расширить конвертером на случай всяких 
		 * чисел с плав. точкой. например
		 */
		public static T ToNumber<T>(object o) where T : struct{
			// Callers check IsEmpty before reaching here, so o is not null on those paths.
			return (T)Convert.ChangeType(o,typeof(T));
		}

		/// <summary>
		/// A key that is present but holds null counts as empty.
		/// </summary>
		public static bool IsEmpty(Dictionary<string,object> json, string key){
			return
				! json.ContainsKey(key) || // no such key
				json[key] == null;
		}

		public static Color ToColor(object o,float alpha) {
			List<float> c = ToNumberArray<float>(o);
			return new Color(c[0],c[1],c[2],alpha);
		}

		public static Color32 ToColor32(object o,byte alpha) {
			List<byte> c = ToNumberArray<byte>(o);
			return new Color32(c[0],c[1],c[2],alpha);
		}

		/// <summary>
		/// Elements beyond the third are ignored, and fewer than three throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static Vector3 ToVector3(object o) {
			List<float> c = ToNumberArray<float>(o);
			return new Vector3(c[0],c[1],c[2]);
		}
	}
}
