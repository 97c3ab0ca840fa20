// Stand-in for UnityEngine.GameObject: name, tag, activation, components, messages and the static lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		string objectName;
		public string tag = "Untagged";
		internal bool activeSelfValue = true;
		internal bool asset, keep;
		internal List<Component> components = new List<Component>();
		readonly Transform t;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool detached)
		{
			objectName = name;
			t = new Transform();
			t.owner = this;
			components.Add(t);
			if (!detached) Runtime.roots.Add(this);
		}

		public override string name { get { return objectName; } set { objectName = value; } }
		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfValue || destroyed) return false;
				Transform p = t.parent;
				return p == null ? !asset : p.gameObject.activeInHierarchy;
			}
		}
		public bool active { get { return activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Runtime.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetSelfRecursively(this, state);
			Runtime.Refresh(this);
		}
		static void SetSelfRecursively(GameObject go, bool state)
		{
			go.activeSelfValue = state;
			foreach (Transform c in go.t.children) SetSelfRecursively(c.gameObject, state);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return t;
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			Runtime.InitSerialized(c);
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy && Runtime.building == 0) Runtime.Awaken((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>()
		{
			var l = new List<T>();
			Collect(this, l);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> l)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T && !c.destroyed) l.Add((T)(object)c);
			foreach (Transform ch in go.t.children) Collect(ch.gameObject, l);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { Runtime.Send(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Runtime.Send(this, methodName, value, true, options, 0); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Runtime.Send(this, methodName, null, false, options, -1); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Runtime.Send(this, methodName, value, true, options, -1); }

		// an active object by name, or by a path ("Stars/1"; "/Root/Child" from a root)
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Runtime.AllObjects(false))
			{
				if (go.name != parts[parts.Length - 1]) continue;
				Transform x = go.t;
				int i = parts.Length - 1;
				while (i > 0 && x.parent != null && x.parent.name == parts[i - 1]) { x = x.parent; i--; }
				if (i == 0 && (!fromRoot || x.parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			// A tag that no object carries gives null here, whether or not the tag is defined.
			// Unity throws for a tag that is not defined in the project's tag list.
			foreach (GameObject go in Runtime.AllObjects(false)) if (go.tag == tag) return go;
			return null;
		}
	}
}
