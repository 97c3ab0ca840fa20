// Stand-in for Unity's scene and prefab files: reads a plain text layout (Scenes/<name>.layout,
// Resources/<path>.layout) and builds its objects, components and field references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Layout
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// a scene's objects are activated (Awake) once all are built and wired; a prefab (asset)
		// stays out of the scene and comes back as its first root
		internal static GameObject Build(string file, bool asset)
		{
			var objs = new Dictionary<string, GameObject>();
			var made = new List<GameObject>();
			var tops = new List<GameObject>();
			var fields = new List<KeyValuePair<int, string>>();
			var set = new HashSet<Tuple<Component, string>>();
			string where = Path.GetFileName(file);
			string[] lines = File.ReadAllLines(file);
			Runtime.building++;
			try
			{
				for (int n = 0; n < lines.Length; n++)
				{
					string line = lines[n].Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					if (line.Contains("=")) { fields.Add(new KeyValuePair<int, string>(n + 1, line)); continue; }
					try { ObjectLine(line, objs, made, tops, asset); }
					catch (Exception e) { Runtime.Log("ERROR layout " + where + ":" + (n + 1) + ": " + e.Message); }
				}
				foreach (var f in fields)
				{
					try { FieldLine(f.Value, objs, set); }
					catch (Exception e) { Runtime.Log("ERROR layout " + where + ":" + f.Key + ": " + e.Message); }
				}
				foreach (GameObject go in made.ToArray())
					foreach (Component c in go.components.ToArray())
						if (c.GetType().Assembly != typeof(Object).Assembly) WireDefaults(c, set);
			}
			finally { Runtime.building--; }
			if (!asset) foreach (GameObject go in tops) Runtime.Refresh(go);
			return tops.Count > 0 ? tops[0] : null;
		}

		static void ObjectLine(string line, Dictionary<string, GameObject> objs, List<GameObject> made, List<GameObject> tops, bool asset)
		{
			bool inactive = line.StartsWith("-");
			if (inactive) line = line.Substring(1).Trim();
			string comps = "";
			int colon = line.IndexOf(':');
			if (colon >= 0) { comps = line.Substring(colon + 1); line = line.Substring(0, colon); }
			string[] head = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			foreach (string path in Expand(head[0]))
			{
				GameObject go = Get(path, objs, made, tops, asset);
				for (int i = 1; i < head.Length; i++) if (head[i].StartsWith("#")) go.tag = head[i].Substring(1);
				if (inactive) go.activeSelfValue = false;
				foreach (string cname in comps.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
				{
					Type t = Runtime.FindType(cname);
					if (t == null) throw new Exception("unknown component " + cname);
					if (go.GetComponent(t) == null || go.GetComponent(t).GetType() != t) AddWidget(go, t);
				}
			}
		}

		static GameObject Get(string path, Dictionary<string, GameObject> objs, List<GameObject> made, List<GameObject> tops, bool asset)
		{
			GameObject go;
			if (objs.TryGetValue(path, out go)) return go;
			int slash = path.LastIndexOf('/');
			go = new GameObject(path.Substring(slash + 1), true);
			if (slash > 0) go.transform.SetParentRaw(Get(path.Substring(0, slash), objs, made, tops, asset).transform);
			else
			{
				tops.Add(go);
				if (asset) go.asset = true;
				else Runtime.roots.Add(go);
			}
			objs[path] = go;
			made.Add(go);
			return go;
		}

		// PATH.Component.member = PATH [PATH ...] | value | value|value|... | null
		static void FieldLine(string line, Dictionary<string, GameObject> objs, HashSet<Tuple<Component, string>> done)
		{
			int eq = line.IndexOf('=');
			string lhs = line.Substring(0, eq).Trim(), rhs = line.Substring(eq + 1).Trim();
			int d2 = lhs.LastIndexOf('.'), d1 = lhs.LastIndexOf('.', d2 - 1);
			if (d1 < 0) throw new Exception("expected PATH.Component.field");
			string cname = lhs.Substring(d1 + 1, d2 - d1 - 1), member = lhs.Substring(d2 + 1);
			List<string> targets = Expand(lhs.Substring(0, d1));
			var tokens = new List<string>();
			foreach (string tok in rhs.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)) tokens.AddRange(Expand(tok));
			bool zip = targets.Count > 1 && tokens.Count == targets.Count;
			for (int i = 0; i < targets.Count; i++)
			{
				GameObject go = Lookup(targets[i], objs);
				Component c = null;
				foreach (Component x in go.components)
					for (Type t = x.GetType(); t != null && c == null; t = t.BaseType) if (t.Name == cname) c = x;
				if (c == null) throw new Exception(targets[i] + " has no " + cname);
				Type mt;
				Action<object> set = Setter(c, member, out mt);
				if (set == null) throw new Exception(cname + " has no field " + member);
				done.Add(Tuple.Create(c, member));
				if (rhs == "null") { set(null); continue; }
				Type elem = mt.IsArray ? mt.GetElementType() : IsList(mt) ? mt.GetGenericArguments()[0] : null;
				if (elem != null && typeof(Object).IsAssignableFrom(elem))
				{
					var items = new List<object>();
					foreach (string tok in tokens) items.Add(Resolve(tok, elem, objs));
					set(Collection(mt, elem, items));
				}
				else if (elem != null) set(Collection(mt, elem, rhs.Split('|').Select(s => Parse(s.Trim(), elem)).ToList()));	// plain values split on |
				else if (typeof(Object).IsAssignableFrom(mt)) set(Resolve(zip ? tokens[i] : tokens[0], mt, objs));
				else if (mt == typeof(string)) set(zip ? tokens[i] : rhs.Trim('"'));
				else set(Parse(zip ? tokens[i] : tokens[0], mt));
			}
		}

		static Action<object> Setter(object o, string name, out Type type)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, All);
				if (f != null) { type = f.FieldType; return v => f.SetValue(o, v); }
				PropertyInfo p = t.GetProperty(name, All);
				if (p != null && p.CanWrite) { type = p.PropertyType; return v => p.SetValue(o, v); }
			}
			type = null;
			return null;
		}

		static object Collection(Type mt, Type elem, List<object> items)
		{
			IList l = mt.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(mt);
			for (int i = 0; i < items.Count; i++) if (mt.IsArray) l[i] = items[i]; else l.Add(items[i]);
			return l;
		}

		static GameObject Lookup(string path, Dictionary<string, GameObject> objs)
		{
			GameObject go;
			if (!objs.TryGetValue(path, out go)) throw new Exception("no object " + path);
			return go;
		}

		static object Resolve(string token, Type type, Dictionary<string, GameObject> objs)
		{
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) return Resources.Load(token, type);
			GameObject go = Lookup(token, objs);
			if (type == typeof(GameObject)) return go;
			Component c = go.GetComponent(type);
			if (c == null) throw new Exception(token + " has no " + type.Name);
			return c;
		}

		static object Parse(string s, Type t)
		{
			s = s.Trim('"');
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(bool)) return bool.Parse(s);
			if (t == typeof(Vector3))	// x,y[,z]
			{
				float[] v = Array.ConvertAll(s.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
				return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
			}
			return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// Slot_{1..4} -> Slot_1 ... Slot_4; {a,b} -> a, b
		internal static List<string> Expand(string s)
		{
			var r = new List<string>();
			int open = s.IndexOf('{'), close = open < 0 ? -1 : s.IndexOf('}', open);
			if (close < 0) { r.Add(s); return r; }
			string inner = s.Substring(open + 1, close - open - 1), pre = s.Substring(0, open);
			var parts = new List<string>();
			int dots = inner.IndexOf("..");
			if (dots >= 0)
			{
				int a = int.Parse(inner.Substring(0, dots)), b = int.Parse(inner.Substring(dots + 2));
				for (int i = a; a <= b ? i <= b : i >= b; i += a <= b ? 1 : -1) parts.Add(i.ToString());
			}
			else parts.AddRange(inner.Split(','));
			foreach (string p in parts)
				foreach (string rest in Expand(s.Substring(close + 1))) r.Add(pre + p + rest);
			return r;
		}

		// a serialized object field no line set: the descendant named like it, else a new child carrying it
		static void WireDefaults(Component c, HashSet<Tuple<Component, string>> done)
		{
			for (Type t = c.GetType(); t != null && !Runtime.IsCoreBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
				{
					Type ft = f.FieldType;
					if (!Runtime.IsSerialized(f) || (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))) continue;
					if (!ReferenceEquals(f.GetValue(c), null) || done.Contains(Tuple.Create(c, f.Name))) continue;
					bool standIn = ft.Assembly == typeof(Object).Assembly && !ft.IsAbstract;
					GameObject d = Descendant(c.gameObject, f.Name);
					object v = null;
					if (d == null && (ft == typeof(GameObject) || standIn))
					{
						// Unity leaves an unset serialized reference null. This builder instead
						// creates a child named after the field, or reuses a descendant with that
						// name, so objects can appear that no layout line names.
						d = new GameObject(f.Name, true);
						d.transform.SetParentRaw(c.transform);
					}
					if (d == null) continue;
					if (ft == typeof(GameObject)) v = d;
					else v = d.GetComponent(ft) ?? (standIn ? AddWidget(d, ft) : null);
					if (v != null) f.SetValue(c, v);
				}
		}

		static GameObject Descendant(GameObject go, string name)
		{
			var queue = new Queue<Transform>(go.transform.children);
			while (queue.Count > 0)
			{
				Transform t = queue.Dequeue();
				if (string.Equals(t.name, name, StringComparison.OrdinalIgnoreCase)) return t.gameObject;
				foreach (Transform c in t.children) queue.Enqueue(c);
			}
			return null;
		}

		// a button-like component also gets the sprite and collider an NGUI button has
		static Component AddWidget(GameObject go, Type t)
		{
			if (typeof(UIButton).IsAssignableFrom(t))
			{
				if (go.GetComponent<UISprite>() == null) go.AddComponent<UISprite>();
				if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
			}
			// NGUI's UIButton does not add a sprite or collider when it is added; this stub does,
			// so the button can be drawn and clicked.
			return go.AddComponent(t);
		}
	}
}
