// Stand-in for UnityEngine.Object and ScriptableObject: names, destroyed-as-null comparison,
// Instantiate (copies), Destroy, DontDestroyOnLoad; plus the small attribute, enum and yield types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject) return CloneObject((GameObject)original);
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject go = CloneObject(c.gameObject);
				return go.components[c.gameObject.components.IndexOf(c)];
			}
			Object copy = (Object)original.MemberwiseClone();
			CopyCollections(copy, null);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneObject(GameObject src)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			// Only arrays, lists and Object references in the copied components get new values. A
			// field holding a [Serializable] class instance stays shared with the original,
			// whereas Unity's Instantiate gives the copy its own.
			foreach (Object o in map.Values) if (o is Component && !(o is Transform)) CopyCollections(o, map);
			Runtime.building++;
			try { copy.transform.parent = null; }
			finally { Runtime.building--; }
			Runtime.Refresh(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true);
			go.tag = src.tag; go.activeSelfValue = src.activeSelfValue;
			map[src] = go; map[src.transform] = go.transform;
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition; t.rotation = st.rotation;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var cc = (Component)c.MemberwiseClone();
				cc.owner = go; cc.destroyed = false;
				if (cc is MonoBehaviour) ((MonoBehaviour)cc).ResetState();
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, map).transform.SetParentRaw(t);
			return go;
		}

		// gives a copy its own arrays and lists; references into the copied tree point into the copy
		static void CopyCollections(Object o, Dictionary<Object, Object> map)
		{
			for (Type t = o.GetType(); t != null && !Runtime.IsCoreBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(o);
					if (v == null) continue;
					if (v is Array && !(v is string))
					{
						var a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
						f.SetValue(o, a);
					}
					else if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var l = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in (IList)v) l.Add(Remap(e, map));
						f.SetValue(o, l);
					}
					else if (v is Object) f.SetValue(o, Remap(v, map));
				}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object n;
			if (map != null && v is Object && map.TryGetValue((Object)v, out n)) return n;
			return v;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) Runtime.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			// Unity runs Awake and OnEnable on a newly created ScriptableObject; this stub only
			// fills its serialized fields and calls neither.
			var o = (T)Activator.CreateInstance(typeof(T), true);
			Runtime.InitSerialized(o);
			return o;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum RuntimePlatform { LinuxPlayer }

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27 }

	// simulated seconds
	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// a running coroutine; yielding it waits until it has finished
	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object wait;
		internal float resumeAt;
		internal int lastFrame, idleRuns;
	}

	// what UICamera.lastHit holds: the collider under the pointer
	public struct RaycastHit
	{
		/// <summary>
		/// In Unity, collider is a read-only property that a raycast fills in; here it is a plain
		/// field that the console player's click and drag commands set.
		/// </summary>
		public Collider collider;
	}
}
