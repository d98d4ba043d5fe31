// Stand-in for the SimpleJSON library: a tree of nodes holding values as strings; parsing and writing go through Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	// A bare node stands for a missing key or index: empty value, no children, equal to null.
	public class JSONNode
	{
		public virtual JSONNode this[string key] { get { return new JSONNode(); } set { } }
		public virtual JSONNode this[int index] { get { return new JSONNode(); } set { } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } set { } }
		public virtual IEnumerable<JSONNode> Childs { get { return Enumerable.Empty<JSONNode>(); } }

		public override string ToString() { return ""; }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			if ((object)b == null && (object)a != null && a.GetType() == typeof(JSONNode))
				return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class JSONData : JSONNode
	{
		private string data;

		public JSONData(string value) { data = value; }
		public override string Value { get { return data; } set { data = value; } }
		public override string ToString() { return JsonConvert.ToString(data); }
	}

	public class JSONArray : JSONNode
	{
		private List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < list.Count ? list[index] : new JSONNode(); }
			set { if (index >= 0 && index < list.Count) list[index] = value; else list.Add(value); }
		}
		public override int Count { get { return list.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return list; } }
		public void Add(JSONNode item) { list.Add(item); }
		public override string ToString() { return "[" + string.Join(",", list.Select(n => n.ToString())) + "]"; }
	}

	public class JSONClass : JSONNode
	{
		private Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get { JSONNode node; return dict.TryGetValue(key, out node) ? node : new JSONNode(); }
			set { dict[key] = value; }
		}
		/// <summary>
		/// Only reading is overridden here, so setting by index falls to the base setter and does
		/// nothing, whereas SimpleJSON's JSONClass replaces the value stored at that position.
		/// </summary>
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < dict.Count ? dict.Values.ElementAt(index) : new JSONNode(); }
		}
		public override int Count { get { return dict.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return dict.Values; } }
		public void Add(string key, JSONNode item) { dict[key] = item; }
		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return dict.GetEnumerator(); }
		public override string ToString()
		{
			return "{" + string.Join(",", dict.Select(kv => JsonConvert.ToString(kv.Key) + ":" + kv.Value.ToString())) + "}";
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)))
			{
				// Values keep their written form: no dates, no float rounding.
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				return ToNode(JToken.ReadFrom(reader));
			}
		}

		private static JSONNode ToNode(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					JSONClass obj = new JSONClass();
					foreach (JProperty p in ((JObject)token).Properties())
						obj.Add(p.Name, ToNode(p.Value));
					return obj;
				case JTokenType.Array:
					JSONArray array = new JSONArray();
					foreach (JToken item in token)
						array.Add(ToNode(item));
					return array;
				case JTokenType.Boolean:
					return new JSONData((bool)token ? "true" : "false");
				case JTokenType.Null:
					return new JSONData("null");
				default:
					return new JSONData(System.Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture));
			}
		}
	}
}
