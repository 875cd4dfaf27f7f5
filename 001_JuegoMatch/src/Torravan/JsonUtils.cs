/*
 * Reads typed values from a parsed JSON object held as Dictionary<string, object>. Each getter
 * first calls IsEmpty, and if the key is missing or null it returns a fallback: null, false,
 * default(T), an empty list or a zeroed colour. Scalar numbers go through Convert.ChangeType.
 * Arrays are dispatched on their runtime array type, so numeric arrays of any element type convert
 * to the requested T.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torravan
{
	public class JsonUtils
	{
		public JsonUtils() { }

		public static string GetString(Dictionary<string, object> json, string key)
		{
			if(IsEmpty(json, key)) return null;
			return (string)json[key];
		}

		public static bool GetBoolean(Dictionary<string, object> json, string key) {
			if(IsEmpty(json, key)) return false;
			return (bool)json[key];
		}

		/// <summary>
		/// Converts whatever numeric type the parser stored; for example, a stored long 3 read as
		/// float gives 3f.
		/// </summary>
		public static T GetNumber<T>(Dictionary<string, object> json, string key) where T : struct {
			if(IsEmpty(json, key)) return default(T);
			return ToNumber<T>(json[key]);
		}
		
		/// <summary>
		/// A value is parsed only if it exactly matches a declared name, case-insensitively when
		/// asked; otherwise the result is default(T), the enum's zero value. A non-string value
		/// throws InvalidCastException.
		/// </summary>
		public static T GetEnum<T>(Dictionary<string, object> json, string key, bool ignoreCase = false)
		{
			if(IsEmpty(json, key)) return default(T);
			var cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			var names = Enum.GetNames(typeof(T));
			foreach(var name in names) {
				if(string.Equals((string)json[key], name, cmp)) {
					return (T)Enum.Parse(typeof(T), (string)json[key], ignoreCase);
				}
			}
			return default(T);
		}

		/// <summary>
		/// Concrete array types are tested first because a float[] or int[] can't be cast to
		/// object[]. Any other value is treated as object[], and each element is converted one by
		/// one; a non-array throws InvalidCastException.
		/// </summary>
		private static List<T> ToNumberArray<T>(object o) where T : struct
		{
			var list = new List<T>();
			var t = o.GetType();
			if(t == typeof(int[])) {
				foreach(var i in (int[])o) { list.Add(ToNumber<T>(i)); }
			} else if(t == typeof(long[])) {
				foreach(var i in (long[])o) { list.Add(ToNumber<T>(i)); }
			} else if(t == typeof(float[])) {
				foreach(var i in (float[])o) { list.Add(ToNumber<T>(i)); }
			} else if(t == typeof(double[])) {
				foreach(var i in (double[])o) { list.Add(ToNumber<T>(i)); }
			} else {
				foreach(var i in (object[])o) { list.Add(ToNumber<T>(i)); }
			}
			return list;
		}

		/// <summary>
		/// Elements are unboxed directly, so each element's runtime type must be exactly T.
		/// </summary>
		private static List<T> ToObjectArray<T>(object o) where T : struct
		{
			var list = new List<T>();
			foreach(var i in (object[])o) {
				list.Add((T)i);
			}
			return list;
		}

		public static List<T> GetArray<T>(Dictionary<string, object> json, string key) where T : struct
		{
			if(IsEmpty(json, key)) return new List<T>();
			var t = typeof(T);
			// Numeric targets take the converting path; others, such as bool, are unboxed as they
			// are.
			if(t == typeof(int) || t == typeof(long) || t == typeof(float) || t == typeof(double)
				|| t == typeof(byte) || t == typeof(sbyte) || t == typeof(short) || t == typeof(ushort)
				|| t == typeof(uint) || t == typeof(ulong) || t == typeof(decimal)) {
				return ToNumberArray<T>(json[key]);
			} else {
				return ToObjectArray<T>(json[key]);
			}
		}

		public static Color GetColor(Dictionary<string, object> json, string key, float alpha = 1f)
		{
			if(IsEmpty(json, key)) return new Color();
			return ToColor(json[key], alpha);
		}

		public static Color32 GetColor32(Dictionary<string, object> json, string key, byte alpha = 0xff)
		{
			if(IsEmpty(json, key)) return new Color32();
			return ToColor32(json[key], alpha);
		}

		public static T ToNumber<T>(object o) where T : struct
		{
			// Throws for values that can't be converted; floating values convert to integers by
			// rounding, so 2.7 becomes 3.
			return (T)Convert.ChangeType(o, typeof(T));
		}

		public static bool IsEmpty(Dictionary<string, object> json, string key)
		{
			// Expects a non-null dictionary, and counts a key present with a null value as empty.
			return json.ContainsKey(key) == false || json[key] == null;
		}

		public static Color ToColor(object o, float alpha)
		{
			// Only the first three elements are used and alpha comes from the parameter; fewer
			// than three elements throws ArgumentOutOfRangeException.
			var a = ToNumberArray<float>(o);
			return new Color(a[0], a[1], a[2], alpha);
		}

		public static Color32 ToColor32(object o, byte alpha)
		{
			// Converting to byte throws OverflowException for components outside 0–255, such as
			// 256.
			var a = ToNumberArray<byte>(o);
			return new Color32(a[0], a[1], a[2], alpha);
		}

		public static Vector3 ToVector3(object o)
		{
			var list = ToNumberArray<float>(o);
			return new Vector3(list[0], list[1], list[2]);
		}
	}
}
