// Stand-in for the NGUI widget kit: widgets keep what they show (text, sprite, texture, value) and show it on the
// player's screen printout (Describe); input widgets take the player's typed values; buttons turn their collider off
// when disabled; UIEventListener answers the OnClick / OnPress messages a click sends.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }

	// rounds the position to whole pixels, as NGUI does
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}

	internal string Shade() { return (color.r + color.g + color.b == 0f ? " black" : "") + (alpha < 1f ? " alpha " + alpha.ToString("0.##", CultureInfo.InvariantCulture) : ""); }
}

public class UILabel : UIWidget
{
	public string text = "";

	internal override string Describe() { return string.IsNullOrEmpty(text) ? null : "\"" + text.Replace("\n", "\\n") + "\"" + Shade(); }
}

public class UISpriteData
{
	public string name = "";
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";

	internal override string Describe() { return string.IsNullOrEmpty(spriteName) ? null : "sprite " + spriteName + Shade(); }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	internal override string Describe() { return mainTexture == null ? null : "texture " + mainTexture.name + Shade(); }
}

public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	// a disabled button's collider is off, so clicks no longer reach it
	public virtual bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return enabled && (c == null || c.enabled); }
		set { NGUITools.AddWidgetCollider(gameObject).enabled = value; }
	}

	internal override string Describe() { return isEnabled ? "button" : "button disabled"; }
}

public class UIImageButton : UIButton
{
	public UISprite target;
	public string normalSprite = "", hoverSprite = "", pressedSprite = "", disabledSprite = "";

	public override bool isEnabled
	{
		get { return base.isEnabled; }
		set
		{
			base.isEnabled = value;
			if (target == null) target = GetComponentInChildren<UISprite>();
			string s = value ? normalSprite : disabledSprite;
			if (target != null && !string.IsNullOrEmpty(s)) target.spriteName = s;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public string value = "";
	public string text { get { return value; } set { this.value = value; } }

	internal override string Describe() { return "input \"" + value + "\""; }
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value = "";

	internal override string Describe() { return "popup \"" + value + "\"" + (items.Count > 0 ? " of [" + string.Join(" | ", items) + "]" : ""); }
}

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	// setting a new value fires onChange, as NGUI does
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
	public float sliderValue { get { return value; } set { this.value = value; } }

	internal override string Describe() { return "slider " + mValue.ToString("0.##", CultureInfo.InvariantCulture); }
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public bool startsActive;

	// setting a new value fires onChange with UIToggle.current set to this toggle, as NGUI does
	public bool value
	{
		get { return startsActive; }
		set
		{
			if (value == startsActive) return;
			startsActive = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
	public bool isChecked { get { return value; } set { this.value = value; } }

	internal override string Describe() { return startsActive ? "toggle on" : "toggle off"; }
}

public class UIGrid : MonoBehaviour
{
	// lays the active children out in a row of cells 200 wide
	public void Reposition()
	{
		int x = 0;
		foreach (Transform t in transform.children)
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(200f * x++, 0f, t.localPosition.z);
	}
}

public class UIPanel : MonoBehaviour { }

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSizeOnMobiles }
	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
}

public class UICamera : MonoBehaviour
{
	// what was under the pointer when it was last pressed or released (a drag's drop target)
	public static RaycastHit lastHit;
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class EventDelegate
{
	public delegate void Callback();
	Callback mCallback;

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list) if (d.mCallback == callback) return;
		list.Add(new EventDelegate { mCallback = callback });
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) if (d.mCallback != null) d.mCallback();
	}
}

public static class NGUITools
{
	// a copy of prefab placed under parent
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.rotation = Quaternion.identity;
		}
		return go;
	}

	// activating also activates the children when none of them is active (the old nested scheme), as NGUI does
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		foreach (Transform c in t.children) if (c.gameObject.activeSelf) return;
		for (int i = 0; i < t.children.Count; i++) Activate(t.children[i]);
	}

	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		return box;
	}
}
