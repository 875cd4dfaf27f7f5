// Stand-in for JsonFx as bundled under Pathfinding.Serialization.JsonFx: JsonReader/JsonWriter hand on
// to Newtonsoft.Json. Objects read without a target type come back as Dictionary<string, object>,
// arrays as typed arrays (object[] when the items differ), whole numbers as int (long when large),
// fractions as double. Typed reads and writes use public fields and public properties that have a
// setter (and members marked JsonName), honour JsonName/JsonIgnore, and write enums by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Reflection;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using N = Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonNameAttribute : Attribute
	{
		public string Name;
		public JsonNameAttribute(string name) { Name = name; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonIgnoreAttribute : Attribute { }

	/// <summary>
	/// Nothing in this stub hands a JsonConverter subclass to JsonReader or JsonWriter. In the
	/// JsonFx that ships with Pathfinding, converters added to the reader and writer settings are
	/// used for the types they accept.
	/// </summary>
	public abstract class JsonConverter
	{
		public abstract bool CanConvert(Type t);
		public abstract object ReadJson(Type type, Dictionary<string, object> value);
		public abstract Dictionary<string, object> WriteJson(Type type, object value);

		public float CastFloat(object o)
		{
			return o == null ? 0f : Convert.ToSingle(o, CultureInfo.InvariantCulture);
		}
	}

	public class JsonReader
	{
		public static object Deserialize(string value)
		{
			return Deserialize(value, null);
		}

		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		public static object Deserialize(string value, Type type)
		{
			if (string.IsNullOrEmpty(value)) return null;
			using (var r = new N.JsonTextReader(new StringReader(value)) { DateParseHandling = N.DateParseHandling.None })
			{
				if (type == null || type == typeof(object))
				{
					if (!r.Read()) return null;
					return FxJson.ReadUntyped(r);
				}
				return FxJson.Serializer.Deserialize(r, type);
			}
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			var sw = new StringWriter(CultureInfo.InvariantCulture);
			FxJson.Serializer.Serialize(sw, value);
			return sw.ToString();
		}
	}

	static class FxJson
	{
		internal static readonly N.JsonSerializer Serializer = N.JsonSerializer.Create(new N.JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			ObjectCreationHandling = N.ObjectCreationHandling.Replace,
			DateParseHandling = N.DateParseHandling.None,
			Converters = { new StringEnumConverter(), new UntypedConverter() },
		});

		internal static object ReadUntyped(N.JsonReader r)
		{
			while (r.TokenType == N.JsonToken.Comment) r.Read();
			switch (r.TokenType)
			{
			case N.JsonToken.StartObject:
				var d = new Dictionary<string, object>();
				while (r.Read() && r.TokenType != N.JsonToken.EndObject)
				{
					if (r.TokenType == N.JsonToken.Comment) continue;
					string key = (string)r.Value;
					r.Read();
					d[key] = ReadUntyped(r);
				}
				return d;
			case N.JsonToken.StartArray:
				var items = new List<object>();
				while (r.Read() && r.TokenType != N.JsonToken.EndArray)
				{
					if (r.TokenType != N.JsonToken.Comment) items.Add(ReadUntyped(r));
				}
				return ToArray(items);
			case N.JsonToken.Integer:
				if (r.Value is BigInteger) return (double)(BigInteger)r.Value;
				long l = Convert.ToInt64(r.Value);
				if (l >= int.MinValue && l <= int.MaxValue) return (int)l;
				return l;
			case N.JsonToken.Float:
				return Convert.ToDouble(r.Value, CultureInfo.InvariantCulture);
			default:
				return r.Value;
			}
		}

		// The array takes the items' common type, as JsonFx does: [1,2] is int[], ["a",null] string[].
		static Array ToArray(List<object> items)
		{
			Type type = null;
			bool set = false;
			foreach (var item in items)
			{
				if (item == null)
				{
					if (type != null && type.IsValueType) type = null;
					set = true;
				}
				else if (!set)
				{
					type = item.GetType();
					set = true;
				}
				else if (type != null && !type.IsAssignableFrom(item.GetType()))
				{
					type = item.GetType().IsAssignableFrom(type) ? item.GetType() : null;
				}
			}
			var array = Array.CreateInstance(type ?? typeof(object), items.Count);
			for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
			return array;
		}

		class UntypedConverter : N.JsonConverter
		{
			public override bool CanConvert(Type objectType) { return objectType == typeof(object); }
			public override bool CanWrite { get { return false; } }
			public override object ReadJson(N.JsonReader reader, Type objectType, object existingValue, N.JsonSerializer serializer) { return ReadUntyped(reader); }
			public override void WriteJson(N.JsonWriter writer, object value, N.JsonSerializer serializer) { throw new NotSupportedException(); }
		}

		class Resolver : DefaultContractResolver
		{
			const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = base.GetSerializableMembers(objectType);
				for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (var m in t.GetMembers(Instance | BindingFlags.DeclaredOnly))
					{
						if ((m is FieldInfo || m is PropertyInfo) && m.IsDefined(typeof(JsonNameAttribute), true) && !members.Contains(m)) members.Add(m);
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, N.MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				var name = member.GetCustomAttribute<JsonNameAttribute>(true);
				var pi = member as PropertyInfo;
				if (name != null)
				{
					p.PropertyName = name.Name;
					p.Readable = pi == null || pi.GetGetMethod(true) != null;
					p.Writable = pi == null || pi.GetSetMethod(true) != null;
				}
				else if (pi != null)
				{
					p.Writable = pi.GetSetMethod(true) != null;
					p.Readable &= p.Writable;
				}
				if (member.IsDefined(typeof(JsonIgnoreAttribute), true)) p.Ignored = true;
				return p;
			}
		}
	}
}
