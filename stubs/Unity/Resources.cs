// Stand-in for UnityEngine.Resources: TextAsset from Resources/<path>.txt, a prefab GameObject from
// Resources/<path>.layout (kept out of the scene until instantiated), any other asset a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(Runtime.GameRoot, "Resources", path);
			if (type == null || type == typeof(Object))
				type = File.Exists(file + ".txt") ? typeof(TextAsset) : File.Exists(file + ".layout") ? typeof(GameObject) : Guess(path);
			string key = type.Name + ":" + file;
			Object o;
			if (cache.TryGetValue(key, out o) && o) return o;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			// A missing prefab gives a blank placeholder, and a texture type always gives an empty
			// Texture2D whether or not a file exists, whereas Unity's Resources.Load returns null
			// for a missing asset; here only a missing text file gives null.
			if (type == typeof(TextAsset))
				o = File.Exists(file + ".txt") ? new TextAsset { name = last, content = File.ReadAllText(file + ".txt") } : null;
			else if (type == typeof(GameObject))
				o = File.Exists(file + ".layout") ? Layout.Build(file + ".layout", true) : Blank(last);
			else if (typeof(Texture).IsAssignableFrom(type)) o = new Texture2D { name = last };
			else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				o = (Object)Activator.CreateInstance(type, true);
				o.name = last;
			}
			if (o != null) cache[key] = o;
			return o;
		}

		static Type Guess(string path)
		{
			if (path.StartsWith("Sounds")) return typeof(AudioClip);
			if (path.StartsWith("Effects") || path.StartsWith("Prefabs")) return typeof(GameObject);
			return typeof(Texture2D);
		}

		static GameObject Blank(string name)
		{
			var go = new GameObject(name, true);
			go.asset = true;
			return go;
		}

		// every asset of a folder (and its sub-folders), one for each file name
		public static Object[] LoadAll(string path) { return LoadAll(path, null); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var l = new List<T>();
			foreach (Object o in LoadAll(path, typeof(T))) if (o is T) l.Add((T)o);
			return l.ToArray();
		}
		public static Object[] LoadAll(string path, Type type)
		{
			var l = new List<Object>();
			string dir = Path.Combine(Runtime.GameRoot, "Resources", path);
			if (!Directory.Exists(dir)) return l.ToArray();
			var names = new SortedSet<string>(StringComparer.Ordinal);
			foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				if (!f.EndsWith(".meta")) names.Add(Path.GetRelativePath(dir, f).Replace('\\', '/').Split('.')[0]);
			foreach (string n in names)
			{
				Object o = Load(path.TrimEnd('/') + "/" + n, type);
				if (o != null && (type == null || type.IsInstanceOfType(o))) l.Add(o);
			}
			return l.ToArray();
		}
	}
}
