// Stand-in for Unity's Component, Behaviour, MonoBehaviour, Transform, Collider/BoxCollider, the audio
// components and the asset types TextAsset, AudioClip, Texture/Texture2D.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner != null ? owner.transform : null; } }
		public override string name { get { return owner != null ? owner.name : ""; } set { if (owner != null) owner.name = value; } }
		public Collider collider { get { return owner.collider; } }

		// what this component shows on the player's screen (null: nothing)
		internal virtual string Describe() { return null; }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, object value) { Runtime.Send(owner, methodName, value, true, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Runtime.Send(owner, methodName, null, false, options, 1); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Runtime.Send(owner, methodName, value, true, options, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour && owner != null) Runtime.Refresh(owner);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;
		internal void ResetState() { awoken = started = onEnabled = false; }

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Runtime.FindMethod(GetType(), methodName, 0, null);
			if (m == null) { Runtime.Log("ERROR Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Runtime.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
		}
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		// no rotation is simulated beyond keeping it
		public Quaternion rotation = Quaternion.identity;

		// the world position stays
		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 world = position;
				SetParentRaw(value);
				position = world;
				Runtime.Refresh(owner);
			}
		}
		public Transform root { get { Transform x = this; while (x.parentT != null) x = x.parentT; return x; } }
		internal void SetParentRaw(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this);
			else Runtime.roots.Remove(owner);
			parentT = p;
			if (p != null) p.children.Add(this);
			else if (!owner.asset && !owner.destroyed) Runtime.roots.Add(owner);
		}

		// world position is the sum of local positions
		public Vector3 position
		{
			// Parent rotation and scale are ignored here, unlike Unity, which applies both when it
			// turns a local position into a world one.
			get { return parentT != null ? parentT.position + localPosition : localPosition; }
			set { localPosition = parentT != null ? value - parentT.position : value; }
		}
		public void Translate(Vector3 translation) { position += translation; }

		public Transform FindChild(string name)
		{
			Transform x = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in x.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				x = next;
			}
			return x;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class AudioClip : Object { }

	// plays nothing; keeps what would play and logs each one-shot ("sound NAME")
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		public bool isPlaying { get { return playing && clip != null; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		/// <summary>
		/// volumeScale is ignored and nothing plays; Unity plays the clip with its volume scaled by
		/// that value.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Runtime.Log("sound " + clip.name); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class TextAsset : Object
	{
		internal string content = "";
		public string text { get { return content; } }
	}

	public class Texture : Object { }

	/// <summary>
	/// This stub has no pixels, size or format, unlike Unity's Texture2D.
	/// </summary>
	public class Texture2D : Texture { }
}
