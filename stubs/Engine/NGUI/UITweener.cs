// Stand-in for NGUI: the tweens (UITweener, TweenAlpha, TweenColor, TweenPosition).
using System;
using System.Collections.Generic;
using UnityEngine;

// Runs from 0 to 1 over `duration` seconds after `delay`, shaped by `animationCurve`; a tween
// played once disables itself at the end and runs `onFinished`, a looping one starts over.
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop }
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool mStarted;
	float mStartTime;
	float mFactor;

	/// <summary>
	/// This stub only enables the tween, unlike NGUI, which also samples it at once.
	/// </summary>
	public void PlayForward() { enabled = true; }

	protected void Update()
	{
		if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
		if (Time.time < mStartTime) return;
		// This stub advances by scaled Time.deltaTime and starts the delay from Time.time, unlike
		// NGUI, whose tweens ignore the time scale by default and run on real time.
		mFactor += (duration > 0f ? 1f / duration : 1000f) * Time.deltaTime;
		if (style == Style.Loop && mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
		if (style == Style.Once && (duration == 0f || mFactor > 1f))
		{
			mFactor = 1f;
			Sample(mFactor);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else Sample(mFactor);
	}

	void Sample(float factor)
	{
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor);
	}

	protected abstract void OnUpdate(float f);

	// The colour the tween drives: a widget's, else a SpriteRenderer's, else a widget's below.
	protected Color targetColor
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			SpriteRenderer sr = w == null ? GetComponent<SpriteRenderer>() : null;
			if (w == null && sr == null) w = GetComponentInChildren<UIWidget>();
			return sr != null ? sr.color : w != null ? w.color : new Color(1f, 1f, 1f, 1f);
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			SpriteRenderer sr = w == null ? GetComponent<SpriteRenderer>() : null;
			if (w == null && sr == null) w = GetComponentInChildren<UIWidget>();
			if (sr != null) sr.color = value;
			else if (w != null) w.color = value;
		}
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		Color c = targetColor;
		c.a = from + (to - from) * f;
		targetColor = c;
	}
}

public class TweenColor : UITweener
{
	public Color from = new Color(1f, 1f, 1f, 1f);
	public Color to = new Color(1f, 1f, 1f, 1f);

	protected override void OnUpdate(float f)
	{
		targetColor = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f)
	{
		transform.localPosition = from + (to - from) * f;
	}
}
