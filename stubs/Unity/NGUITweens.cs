// Stand-in for NGUI's tweens: a tween moves its value from `from` to `to` over one simulated second,
// ends exactly on `to`, then disables itself. As in the game's scenes, a tween waits until a
// script starts it (Play, or enabled = true); it is pending for the frame loop while it runs.
using UnityEngine;

public abstract class UITweener : MonoBehaviour, IPending
{
	float mFactor;

	void Awake() { enabled = false; }

	public void Play() { enabled = true; }

	// back to the start, showing `from`
	public void ResetToBeginning()
	{
		mFactor = 0f;
		Sample();
	}

	protected void Update()
	{
		mFactor = Mathf.Clamp01(mFactor + Time.deltaTime);
		Sample();
		if (mFactor >= 1f) enabled = false;
	}

	void Sample() { OnUpdate(mFactor, mFactor >= 1f, mFactor <= 0f); }

	// sets the value for factor f; at the ends exactly `to` or `from`
	protected abstract void OnUpdate(float f, bool atEnd, bool atStart);

	bool IPending.IsPending { get { return enabled && gameObject.activeInHierarchy; } }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	float mAlpha = 1f;

	// the alpha of the widget on this object
	public float value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : mAlpha; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; mAlpha = value; }
	}

	protected override void OnUpdate(float f, bool atEnd, bool atStart) { value = atEnd ? to : atStart ? from : Mathf.Lerp(from, to, f); }
}

public class TweenColor : UITweener
{
	// from a black silhouette to full colour, as the game's reveal tweens run
	public Color from = Color.black, to = Color.white;

	// the colour of the widget on this object
	protected override void OnUpdate(float f, bool atEnd, bool atStart)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = atEnd ? to : atStart ? from : Color.Lerp(from, to, f);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f, bool atEnd, bool atStart) { transform.localPosition = atEnd ? to : atStart ? from : Vector3.Lerp(from, to, f); }
}
