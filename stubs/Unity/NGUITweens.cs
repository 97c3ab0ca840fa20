// Stand-in for NGUI's tweens: a tween moves its value from `from` to `to` over `duration` simulated seconds
// (after `delay`), ends exactly on `to`, then disables itself. As in the game's scenes, a tween waits until a
// script starts it (Play, or enabled = true); it is pending for the frame loop while it runs.
using UnityEngine;

public abstract class UITweener : MonoBehaviour, IPending
{
	public float duration = 1f;
	public float delay;

	float mFactor, mWait;
	bool mForward = true, mStarted;

	protected virtual void Awake() { enabled = false; }

	public void Play() { Play(true); }
	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	// back to the start, showing `from`; the next run waits its delay again
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor);
	}

	protected void Update()
	{
		if (!mStarted) { mStarted = true; mWait = delay; }
		float dt = Time.deltaTime;
		if (mWait > 0f) { mWait -= dt; return; }
		float step = duration > 0f ? dt / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
		Sample(mFactor);
		if (mForward ? mFactor >= 1f : mFactor <= 0f)
		{
			mStarted = false;
			enabled = false;
		}
	}

	void Sample(float f) { OnUpdate(f, f >= 1f, f <= 0f); }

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
	Color mColor = Color.white;

	public Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; mColor = value; }
	}

	protected override void OnUpdate(float f, bool atEnd, bool atStart) { value = atEnd ? to : atStart ? from : Color.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float f, bool atEnd, bool atStart) { value = atEnd ? to : atStart ? from : Vector3.Lerp(from, to, f); }
}
