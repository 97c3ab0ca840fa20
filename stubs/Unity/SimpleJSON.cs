// Stand-in for the SimpleJSON plug-in: JSON text parsed into a tree of nodes and written back as JSON text.
// A missing key or index gives a node that equals null and creates itself (and its parents) on assignment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null || aJSON.Trim().Length == 0) return null;
			int i = 0;
			JSONNode node = JSONNode.ParseValue(aJSON, ref i);
			JSONNode.SkipSpace(aJSON, ref i);
			if (i < aJSON.Length) throw new FormatException("JSON Parse: unexpected text at " + i);
			return node;
		}
	}

	public class JSONNode
	{
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(null); } set { } }
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(null); } set { } }
		public virtual string Value { get { return ""; } set { Assign(value, true); } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(string aKey, JSONNode aItem) { }
		public void Add(JSONNode aItem) { Add(null, aItem); }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
		internal virtual void Assign(string aValue, bool aQuoted) { }

		/// <summary>
		/// Text such as "3.7" gives 3 here through the double fallback, while the SimpleJSON
		/// plug-in tries only int.TryParse and gives 0.
		/// </summary>
		public int AsInt
		{
			get
			{
				int v; double d;
				if (int.TryParse(Value, NumberStyles.Integer, inv, out v)) return v;
				return double.TryParse(Value, NumberStyles.Float, inv, out d) ? (int)d : 0;
			}
			set { Assign(value.ToString(inv), false); }
		}
		public float AsFloat
		{
			get { float v; return float.TryParse(Value, NumberStyles.Float, inv, out v) ? v : 0f; }
			set { Assign(value.ToString(inv), false); }
		}
		/// <summary>
		/// Numeric text counts by its value here, so "0" gives false, while the plug-in returns
		/// true for any non-empty text other than true or false.
		/// </summary>
		public bool AsBool
		{
			get
			{
				bool v; double d;
				if (bool.TryParse(Value, out v)) return v;
				if (double.TryParse(Value, NumberStyles.Float, inv, out d)) return d != 0.0;
				return !string.IsNullOrEmpty(Value);
			}
			set { Assign(value ? "true" : "false", false); }
		}
		public JSONArray AsArray { get { return this as JSONArray; } }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return (d == null) ? null : d.Value; }
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONLazyCreator) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static string Escape(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		internal static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		static void Expect(string s, ref int i, char c)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length || s[i] != c) throw new FormatException("JSON Parse: expected '" + c + "' at " + i);
			i++;
		}

		internal static string ParseString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				if (i >= s.Length) throw new FormatException("JSON Parse: unterminated string");
				char c = s[i++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (i >= s.Length) throw new FormatException("JSON Parse: unterminated string");
				char e = s[i++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (i + 4 > s.Length) throw new FormatException("JSON Parse: bad escape");
						sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
					default: sb.Append(e); break;
				}
			}
		}

		internal static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length) throw new FormatException("JSON Parse: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				JSONClass obj = new JSONClass();
				i++; SkipSpace(s, ref i);
				if (i < s.Length && s[i] == '}') { i++; return obj; }
				while (true)
				{
					string key = ParseString(s, ref i);
					Expect(s, ref i, ':');
					obj.Add(key, ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				JSONArray arr = new JSONArray();
				i++; SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ']') { i++; return arr; }
				while (true)
				{
					arr.Add(ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, ']');
					return arr;
				}
			}
			if (c == '"') return new JSONData(ParseString(s, ref i));
			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
			string token = s.Substring(start, i - start);
			double d;
			if (token == "null") return new JSONLazyCreator(null);
			if (token == "true" || token == "false" || double.TryParse(token, NumberStyles.Float, inv, out d))
				return new JSONData(token, false);
			throw new FormatException("JSON Parse: unexpected '" + token + "' at " + start);
		}
	}

	public class JSONArray : JSONNode
	{
		List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return (aIndex < 0 || aIndex >= m_List.Count) ? new JSONLazyCreator(this) : m_List[aIndex]; }
			set { if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value); else m_List[aIndex] = value; }
		}
		public override JSONNode this[string aKey] { get { return new JSONLazyCreator(this); } set { m_List.Add(value); } }
		public override int Count { get { return m_List.Count; } }
		public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }
		public override IEnumerable<JSONNode> Childs { get { return m_List; } }
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < m_List.Count; i++) sb.Append(i > 0 ? "," : "").Append(m_List[i] == null ? "null" : m_List[i].ToString());
			return sb.Append("]").ToString();
		}
	}

	public class JSONClass : JSONNode
	{
		Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get { JSONNode n; return m_Dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
			set { m_Dict[aKey] = value; }
		}
		/// <summary>
		/// Only a getter is overridden here, so assigning by index on an object falls to the empty
		/// base setter and does nothing, unlike the plug-in, which replaces the value at that
		/// position.
		/// </summary>
		public override JSONNode this[int aIndex]
		{
			get
			{
				// An index out of range gives a node that only compares equal to null, while the
				// plug-in returns null itself, so member access on the result does not throw here.
				if (aIndex < 0 || aIndex >= m_Dict.Count) return new JSONLazyCreator(null);
				foreach (JSONNode n in m_Dict.Values) if (aIndex-- == 0) return n;
				return null;
			}
		}
		public override int Count { get { return m_Dict.Count; } }
		public override void Add(string aKey, JSONNode aItem) { m_Dict[aKey ?? Guid.NewGuid().ToString()] = aItem; }
		public IEnumerable<string> Keys { get { return m_Dict.Keys; } }
		public override IEnumerable<JSONNode> Childs { get { return m_Dict.Values; } }
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, JSONNode> p in m_Dict)
				sb.Append(sb.Length > 1 ? "," : "").Append('"').Append(Escape(p.Key)).Append("\":").Append(p.Value == null ? "null" : p.Value.ToString());
			return sb.Append("}").ToString();
		}
	}

	// A value: a string (written quoted) or a number / bool (written as is).
	public class JSONData : JSONNode
	{
		string m_Data;
		bool m_Quoted;

		public JSONData(string aData) : this(aData, true) { }
		internal JSONData(string aData, bool aQuoted) { m_Data = aData ?? ""; m_Quoted = aQuoted; }
		public override string Value { get { return m_Data; } set { Assign(value, true); } }
		internal override void Assign(string aValue, bool aQuoted) { m_Data = aValue ?? ""; m_Quoted = aQuoted; }
		public override string ToString() { return m_Quoted ? "\"" + Escape(m_Data) + "\"" : m_Data; }
	}

	// What a missing key or index gives: equals null, and on assignment adds itself (as object, array or value) to its parent.
	// Without a parent it stands for a JSON null.
	internal class JSONLazyCreator : JSONNode
	{
		JSONNode m_Node;
		string m_Key;

		public JSONLazyCreator(JSONNode aNode, string aKey = null) { m_Node = aNode; m_Key = aKey; }

		void Set(JSONNode aVal)
		{
			if (ReferenceEquals(m_Node, null)) return;
			if (m_Key == null) m_Node.Add(aVal); else m_Node.Add(m_Key, aVal);
			m_Node = null;
		}
		public override JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this); }
			set { Add(null, value); }
		}
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}
		public override void Add(string aKey, JSONNode aItem)
		{
			JSONNode container = (aKey == null) ? (JSONNode)new JSONArray() : new JSONClass();
			container.Add(aKey, aItem);
			Set(container);
		}
		internal override void Assign(string aValue, bool aQuoted) { Set(new JSONData(aValue, aQuoted)); }
		public override string ToString() { return ReferenceEquals(m_Node, null) ? "null" : ""; }
	}
}
