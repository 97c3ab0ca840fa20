// Stands in for the Unity player itself: the scene, the frame loop (Awake, OnEnable, Start, Update,
// coroutines, LateUpdate, end-of-frame destroys and level loads) on simulated time, messages by
// reflection, and the console player: typed commands in, a printout of the screen out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	// something that takes simulated time (a tween, a move); the player runs frames while it is pending
	internal interface IPending { bool IsPending { get; } }

	public static class Runtime
	{
		public static List<string> log = new List<string>();
		public static string origin, dataPath;
		/// <summary>
		/// Each frame advances simulated time by exactly this step, so 30 frames always make one
		/// second however long they take to run; in Unity the frame time varies.
		/// </summary>
		public const float step = 1f / 30f;
		const float maxIdleSeconds = 300f;
		const int settledRuns = 30;

		internal static float time;
		internal static int frame, building;
		internal static string level = "", pendingLevel;
		internal static bool quit;
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static List<WWW> requests = new List<WWW>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static int logShown, logReported;
		static string foundRoot;

		// ---------- settings ----------
		public static string GameRoot
		{
			get
			{
				string r = Environment.GetEnvironmentVariable("GAME_ROOT");
				if (!string.IsNullOrEmpty(r)) return r;
				if (foundRoot == null)
					foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					{
						for (DirectoryInfo d = new DirectoryInfo(start); d != null && foundRoot == null; d = d.Parent)
							if (Directory.Exists(Path.Combine(d.FullName, "Scenes")) && Directory.Exists(Path.Combine(d.FullName, "Resources"))) foundRoot = d.FullName;
						if (foundRoot != null) break;
					}
				return foundRoot ?? Directory.GetCurrentDirectory();
			}
		}

		// ---------- log ----------
		internal static void Log(string line) { lock (log) log.Add(line); }
		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string stack = string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.")));
			Log("ERROR " + e.GetType().Name + ": " + e.Message + "\n" + stack.TrimEnd());
		}

		// ---------- scene objects ----------
		internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
		{
			var stack = new Stack<GameObject>();
			for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
			while (stack.Count > 0)
			{
				GameObject go = stack.Pop();
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				yield return go;
				List<Transform> ch = go.transform.children;
				for (int i = ch.Count - 1; i >= 0; i--) stack.Push(ch[i].gameObject);
			}
		}

		internal static bool IsCoreBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		static bool Serializable(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine") || PlainSerializable(t);
		}
		static bool PlainSerializable(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract
				&& !typeof(Object).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// as Unity's serializer leaves them: strings "", arrays and lists empty, [Serializable] classes made
		internal static void InitSerialized(object o)
		{
			for (Type t = o.GetType(); t != null && !IsCoreBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1 && Serializable(ft.GetElementType())) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serializable(ft.GetGenericArguments()[0])) f.SetValue(o, Activator.CreateInstance(ft));
					else if (PlainSerializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(o, Activator.CreateInstance(ft));
				}
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static bool gameLoaded;
		// a component type by name, from any loaded assembly (the game's scripts included)
		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			if (!gameLoaded)
			{
				gameLoaded = true;
				try { Assembly.Load("Warriors2"); } catch (Exception) { }
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; }
				foreach (Type t in ts)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return types[name] = t;
			}
			return null;
		}

		// ---------- script calls ----------
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		internal static MethodInfo FindMethod(Type type, string name, int args, object arg)
		{
			MethodInfo[] ms;
			string key = type.FullName + ":" + name;
			if (!methods.TryGetValue(key, out ms))
			{
				var l = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
				methods[key] = ms = l.ToArray();
			}
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args) continue;
				if (args == 0) return m;
				Type pt = ps[0].ParameterType;
				if (arg == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(arg)) return m;
			}
			return null;
		}

		static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (Exception e) { LogException(e); return null; }
		}
		static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0, null);
			return m == null ? null : Call(mb, m, null);
		}

		// dir 0: the object, 1: it and its parents, -1: it and its children
		internal static void Send(GameObject go, string name, object value, bool hasArg, SendMessageOptions options, int dir)
		{
			if (go == null) return;
			bool got = false;
			IEnumerable<GameObject> targets = dir == 0 ? new[] { go } : dir > 0 ? Ancestors(go) : Subtree(go);
			foreach (GameObject g in targets.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (c.destroyed) continue;
					MethodInfo m = FindMethod(c.GetType(), name, hasArg ? 1 : 0, value) ?? (hasArg ? FindMethod(c.GetType(), name, 0, null) : null);
					if (m == null) continue;
					got = true;
					Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
				}
			}
			if (!got && options == SendMessageOptions.RequireReceiver) Log("ERROR SendMessage " + name + " has no receiver!");
		}
		static IEnumerable<GameObject> Ancestors(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent) yield return t.gameObject;
		}
		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToArray())
				foreach (GameObject g in Subtree(c.gameObject)) yield return g;
		}

		// ---------- activation ----------
		// brings the scripts of a subtree in line with its activation: Awake, OnEnable, OnDisable
		internal static void Refresh(GameObject go)
		{
			if (building > 0 || ReferenceEquals(go, null)) return;
			foreach (Component c in go.components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null) continue;
				bool live = !mb.destroyed && go.activeInHierarchy;
				if (live && !mb.awoken) { Awaken(mb); continue; }
				bool want = live && mb.enabled;
				if (want && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
				else if (!want && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
				if (!live) StopCoroutines(mb, x => true);
			}
			foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake");
			if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject)
			{
				var go = (GameObject)o;
				Transform t = go.transform;
				if (t.parentT != null) t.parentT.children.Remove(t);
				else roots.Remove(go);
				t.parentT = null;
				TearDown(go);
			}
			else if (o is Transform) Log("ERROR Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component)
			{
				var c = (Component)o;
				if (c is MonoBehaviour) Retire((MonoBehaviour)c);
				c.owner.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}
		static void TearDown(GameObject go)
		{
			foreach (Transform c in go.transform.children.ToArray()) TearDown(c.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour) Retire((MonoBehaviour)c);
				c.destroyed = true;
			}
			go.destroyed = true;
		}
		static void Retire(MonoBehaviour mb)
		{
			if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
			StopCoroutines(mb, x => true);
			if (mb.awoken) Call(mb, "OnDestroy");
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (mb.destroyed || !mb.gameObject.activeInHierarchy)
			{
				Log("ERROR Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { routine = routine, owner = mb };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)mb && !c.done && which(c)) c.done = true;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { LogException(e); c.done = true; return; }
			if (c.done) return;
			object w = c.routine.Current;
			if (w is IEnumerator) w = StartCoroutine(c.owner, (IEnumerator)w);
			if (w is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)w).seconds;
			c.idleRuns = w == null ? c.idleRuns + 1 : 0;
			c.wait = w;
			c.lastFrame = frame;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.wait;
			if (w is WaitForSeconds) return time >= c.resumeAt - 1e-4f;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is IPending) return !((IPending)w).IsPending;
			return frame > c.lastFrame;
		}

		// a coroutine that keeps yielding null for a second is polling for something: settled
		static bool Pending(Coroutine c)
		{
			if (c.done) return false;
			if (c.wait == null) return c.idleRuns < settledRuns;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done || Pending((Coroutine)c.wait);
			return true;
		}

		// ---------- frames ----------
		static List<MonoBehaviour> LiveScripts()
		{
			var l = new List<MonoBehaviour>();
			foreach (GameObject go in AllObjects(false))
				foreach (Component c in go.components)
					if (c is MonoBehaviour && !c.destroyed) l.Add((MonoBehaviour)c);
			return l;
		}
		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		/// <summary>
		/// Unlike Unity's player loop, a frame here calls no FixedUpdate or OnGUI. After waiting on
		/// web requests it runs the input, then Start, Update, coroutine resumes, LateUpdate, due
		/// destroys and a pending level load, in that order.
		/// </summary>
		internal static void Frame(Action input = null)
		{
			frame++;
			time += step;
			foreach (WWW w in requests.ToArray())
				try { w.task.Wait(TimeSpan.FromSeconds(40)); } catch (Exception) { }
			requests.RemoveAll(w => w.isDone);
			if (input != null)
				try { input(); } catch (Exception e) { LogException(e); }
			List<MonoBehaviour> scripts = LiveScripts();
			foreach (MonoBehaviour mb in scripts)
				if (!mb.started && Live(mb))
				{
					mb.started = true;
					object r = Call(mb, "Start");
					if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
				}
			foreach (MonoBehaviour mb in scripts) if (mb.started && Live(mb)) Call(mb, "Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (Ready(c)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour mb in scripts) if (mb.started && Live(mb)) Call(mb, "LateUpdate");
			var due = destroys.Where(d => d.Value <= time + 1e-4f).ToList();
			destroys.RemoveAll(d => d.Value <= time + 1e-4f);
			foreach (var d in due) DestroyNow(d.Key);
			keys.Clear();
			if (pendingLevel != null) LoadLevelNow();
		}

		static void LoadLevelNow()
		{
			string name = pendingLevel;
			pendingLevel = null;
			string file = Path.Combine(GameRoot, "Scenes", name + ".layout");
			if (!File.Exists(file)) { Log("ERROR Level '" + name + "' couldn't be loaded: no " + file); return; }
			foreach (GameObject go in roots.ToArray()) if (!go.keep) DestroyNow(go);
			destroys.RemoveAll(d => d.Key.destroyed);
			level = name;
			Layout.Build(file, false);
		}

		static bool Pending()
		{
			if (pendingLevel != null || requests.Count > 0 || destroys.Count > 0) return true;
			foreach (Coroutine c in coroutines) if (Pending(c)) return true;
			foreach (GameObject go in AllObjects(false))
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour && !((MonoBehaviour)c).started && ((MonoBehaviour)c).enabled) return true;
					if (c is IPending && (!(c is Behaviour) || ((Behaviour)c).enabled) && ((IPending)c).IsPending) return true;
				}
			return false;
		}

		// ---------- the player ----------
		public static void Start(string scene)
		{
			foreach (GameObject go in roots.ToArray()) DestroyNow(go);
			roots.Clear(); coroutines.Clear(); destroys.Clear(); requests.Clear(); keys.Clear();
			Resources.cache.Clear();
			lock (log) log.Clear();
			logShown = logReported = 0;
			time = 0; frame = 0; quit = false; level = "";
			pendingLevel = scene;
			LoadLevelNow();
			Idle();
		}

		// runs frames until nothing is pending (at most maxIdleSeconds of simulated time)
		public static void Idle()
		{
			int cap = (int)(maxIdleSeconds / step);
			for (int i = 0; i < cap && !quit; i++)
			{
				Frame();
				if (i >= 1 && !Pending()) break;
			}
		}

		internal static KeyCode ParseKey(string name)
		{
			KeyCode k;
			name = (name ?? "").Trim();
			if (name.Equals("esc", StringComparison.OrdinalIgnoreCase)) return KeyCode.Escape;
			if (name.Equals("enter", StringComparison.OrdinalIgnoreCase)) return KeyCode.Return;
			return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
		}

		const string help = "commands: show | click PATH | type PATH TEXT | choose PATH VALUE | slide PATH VALUE | toggle PATH"
			+ " | drag PATH PATH | key NAME | wait SECONDS | log | quit";

		// runs one typed command; returns what the player prints
		public static string Command(string line)
		{
			line = (line ?? "").Trim();
			if (line.Length == 0) return "";
			int sp = line.IndexOf(' ');
			string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant(), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			sp = rest.IndexOf(' ');
			string path = sp < 0 || cmd == "click" || cmd == "toggle" ? rest : rest.Substring(0, sp), arg = sp < 0 ? "" : rest.Substring(sp + 1).Trim();
			string err = null;
			GameObject go = null;
			if (cmd == "click" || cmd == "type" || cmd == "choose" || cmd == "slide" || cmd == "toggle" || cmd == "drag")
			{
				go = Resolve(path, out err);
				if (go != null && !go.activeInHierarchy) err = path + " is not active";
				else if (go != null && OffScreen(go)) err = path + " is off the screen";
				if (err != null) return err;
			}
			switch (cmd)
			{
				case "show": return ScreenText();
				case "help": return help;
				case "log":
				{
					var sb = new StringBuilder();
					lock (log) { for (; logShown < log.Count; logShown++) sb.AppendLine(log[logShown]); }
					return sb.ToString().TrimEnd();
				}
				case "quit": case "exit": quit = true; return "bye";
				case "wait":
				{
					float s;
					if (!float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s)) return "wait SECONDS";
					for (int i = (int)Math.Round(s / step); i > 0 && !quit; i--) Frame();
					break;
				}
				case "key":
				{
					KeyCode k = ParseKey(rest);
					if (k == KeyCode.None) return "unknown key " + rest;
					Frame(() => keys.Add(k));
					break;
				}
				case "click":
				{
					Collider col = go.GetComponent<Collider>();
					if (col != null && !col.enabled) return path + " is not clickable now";
					Frame(() =>
					{
						UICamera.lastHit.collider = col;
						go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
						go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
						go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					});
					break;
				}
				case "drag":
				{
					GameObject to = Resolve(arg, out err);
					if (to == null) return err;
					Frame(() =>
					{
						UICamera.lastHit.collider = go.GetComponent<Collider>();
						go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
						UICamera.lastHit.collider = to.GetComponent<Collider>();
						go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					});
					break;
				}
				case "type":
				{
					UIInput c = go.GetComponent<UIInput>();
					if (c == null) return path + " has no UIInput";
					Frame(() => c.value = arg);
					break;
				}
				case "choose":
				{
					UIPopupList c = go.GetComponent<UIPopupList>();
					if (c == null) return path + " has no UIPopupList";
					Frame(() => c.value = arg);
					break;
				}
				case "slide":
				{
					UISlider c = go.GetComponent<UISlider>();
					float v;
					if (c == null) return path + " has no UISlider";
					if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v)) return "slide PATH VALUE";
					Frame(() => c.value = v);
					break;
				}
				case "toggle":
				{
					UIToggle c = go.GetComponent<UIToggle>();
					if (c == null) return path + " has no UIToggle";
					Frame(() => c.value = !c.value);
					break;
				}
				default: return "unknown command: " + cmd + "\n" + help;
			}
			Idle();
			return Report();
		}

		// new errors since the last command, then the screen
		static string Report()
		{
			var sb = new StringBuilder();
			lock (log) for (; logReported < log.Count; logReported++) if (log[logReported].StartsWith("ERROR")) sb.AppendLine(log[logReported]);
			if (quit) return (sb + "bye").Trim();
			return sb + ScreenText();
		}

		static string PathOf(GameObject go)
		{
			string p = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
			return p;
		}

		// a path from a scene root, or the tail of one that fits a single object; "(Clone)" may be left out
		static GameObject Resolve(string path, out string error)
		{
			error = null;
			path = path.Trim('/');
			var all = AllObjects(true).ToList();
			Func<GameObject, string[]> names = g => new[] { PathOf(g), PathOf(g).Replace("(Clone)", "") };
			var hits = all.Where(g => names(g).Contains(path)).ToList();
			if (hits.Count == 0) hits = all.Where(g => names(g).Any(n => n.EndsWith("/" + path))).ToList();
			var active = hits.Where(g => g.activeInHierarchy).ToList();
			if (active.Count > 0) hits = active;
			if (hits.Count == 1 || (hits.Count > 1 && names(hits[0]).Contains(path))) return hits[0];
			error = hits.Count == 0 ? "no object " + path : path + " is ambiguous: " + string.Join(", ", hits.Take(6).Select(PathOf));
			return null;
		}

		// the scripts slide a panel away by a thousand units: what lies that far from the centre is off the screen
		static bool OffScreen(GameObject go)
		{
			Vector3 p = go.transform.position;
			return Math.Abs(p.x) >= 1000 || Math.Abs(p.y) >= 1000;
		}

		// the active objects of the scene as a tree, with what their widgets show
		public static string ScreenText()
		{
			var sb = new StringBuilder("[" + level + "]\n");
			foreach (GameObject go in roots.ToArray()) foreach (string l in Lines(go, 0)) sb.AppendLine(l);
			return sb.ToString().TrimEnd();
		}
		static List<string> Lines(GameObject go, int depth)
		{
			var l = new List<string>();
			if (!go.activeInHierarchy || OffScreen(go)) return l;
			var parts = new List<string>();
			foreach (Component c in go.components.ToArray())
			{
				string d = null;
				try { d = c.Describe(); } catch (Exception e) { d = "<" + e.GetType().Name + ">"; }
				if (!string.IsNullOrEmpty(d)) parts.Add(d);
			}
			Collider col = go.GetComponent<Collider>();
			if (col != null) parts.Add(col.enabled ? "[click]" : "[click: off]");
			foreach (Transform t in go.transform.children.ToArray()) l.AddRange(Lines(t.gameObject, depth + 1));
			if (parts.Count == 0 && l.Count == 0) return l;
			l.Insert(0, new string(' ', depth * 2) + go.name + (parts.Count > 0 ? ": " + string.Join("  ", parts) : ""));
			return l;
		}

		// the console player: an optional first scene, then commands from stdin
		public static void Main(string[] args)
		{
			Start(args.Length > 0 ? args[0] : "WG_Scene_Login");
			Console.WriteLine(Report());
			while (!quit)
			{
				Console.Write("> ");
				string line = Console.ReadLine();
				if (line == null) break;
				string output = Command(line);
				if (output.Length > 0) Console.WriteLine(output);
			}
		}
	}
}
