// Stand-in for SimpleJSON: JSON.Parse reads real JSON (through Newtonsoft.Json's reader) into
// JSONClass / JSONArray / JSONData nodes (a JSON null is a JSONData whose Value is null); ToString
// writes them back as JSON. A missing key gives null.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using N = Newtonsoft.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			// Malformed JSON throws Newtonsoft's JsonReaderException, a type the real SimpleJSON
			// never throws.
			using (var r = new N.JsonTextReader(new StringReader(aJSON)) { DateParseHandling = N.DateParseHandling.None, FloatParseHandling = N.FloatParseHandling.Decimal })
			{
				return r.Read() ? JSONNode.Read(r) : null;
			}
		}
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual string Value { get { return ""; } }
		public JSONClass AsObject { get { return this as JSONClass; } }
		public JSONArray AsArray { get { return this as JSONArray; } }

		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal abstract void Write(StringBuilder sb);

		internal static void Write(StringBuilder sb, JSONNode n)
		{
			if (n == null) sb.Append("null"); else n.Write(sb);
		}

		internal static JSONNode Read(N.JsonReader r)
		{
			switch (r.TokenType)
			{
			case N.JsonToken.StartObject:
				var o = new JSONClass();
				while (r.Read() && r.TokenType != N.JsonToken.EndObject)
				{
					string key = (string)r.Value;
					r.Read();
					o[key] = Read(r);
				}
				return o;
			case N.JsonToken.StartArray:
				var a = new JSONArray();
				while (r.Read() && r.TokenType != N.JsonToken.EndArray) a.Add(Read(r));
				return a;
			case N.JsonToken.String:
				return new JSONData((string)r.Value, true);
			case N.JsonToken.Boolean:
				return new JSONData((bool)r.Value ? "true" : "false", false);
			case N.JsonToken.Integer:
			case N.JsonToken.Float:
				return new JSONData(string.Format(CultureInfo.InvariantCulture, "{0}", r.Value), false);
			default:
				return new JSONData(null, false);
			}
		}
	}

	public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
	{
		readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get { JSONNode n; return dict.TryGetValue(aKey, out n) ? n : null; }
			set { dict[aKey] = value; }
		}

		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return dict.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return dict.GetEnumerator(); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (var kv in dict)
			{
				if (!first) sb.Append(',');
				first = false;
				sb.Append(N.JsonConvert.ToString(kv.Key)).Append(':');
				Write(sb, kv.Value);
			}
			sb.Append('}');
		}
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public void Add(JSONNode aItem) { list.Add(aItem); }

		public IEnumerator<JSONNode> GetEnumerator() { return list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				Write(sb, list[i]);
			}
			sb.Append(']');
		}
	}

	public class JSONData : JSONNode
	{
		readonly string data;
		readonly bool isString;

		internal JSONData(string aData, bool aIsString)
		{
			data = aData;
			isString = aIsString;
		}

		public override string Value { get { return data; } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append(data == null ? "null" : isString ? N.JsonConvert.ToString(data) : data);
		}
	}
}
