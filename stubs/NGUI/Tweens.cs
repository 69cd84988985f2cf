// Stand-in for NGUI's UITweener, TweenPosition and TweenScale (UI kit): components that move a value from `from` to `to` over frames.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tween's clock. While enabled it waits `delay` seconds (again after each ResetToBeginning),
/// then moves its factor by deltaTime / duration each Update (a zero duration jumps to the end) and
/// applies the eased factor. Once stops at the end: it disables itself, then executes onFinished.
/// Loop starts again from the beginning; PingPong turns round at each end.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>The tween whose onFinished is being executed.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	bool mStarted;
	float mDelayed;

	/// <summary>Where the tween is, from 0 (from) to 1 (to), before easing.</summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayed = 0f;
		}
		if (mDelayed < delay)
		{
			mDelayed += delta;
			return;
		}

		mFactor += duration > 0f ? mDirection * delta / duration : mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = Mathf.Clamp01(2f - mFactor);
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = Mathf.Clamp01(-mFactor);
				mDirection = -mDirection;
			}
		}

		bool ended = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
		if (style == Style.Once && ended)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = before;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Plays towards `to` from where the tween is.</summary>
	public void PlayForward()
	{
		mDirection = 1f;
		enabled = true;
	}

	/// <summary>Puts the tween back at its beginning, applies it there, and waits its delay again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Applies the value at factor, eased by method.</summary>
	protected void Sample(float factor, bool isFinished)
	{
		float t = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				t = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - t));
				break;
			case Method.EaseOut:
				t = Mathf.Sin(0.5f * Mathf.PI * t);
				break;
			case Method.EaseInOut:
				t = t - Mathf.Sin(2f * Mathf.PI * t) / (2f * Mathf.PI);
				break;
		}
		OnUpdate(t, isFinished);
	}

	/// <summary>Applies the value at the eased factor.</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Gets or adds the tween on go and starts it afresh over duration; the caller sets from and to, then calls StartBegun.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.style = Style.Once;
		tween.duration = duration;
		tween.mDirection = 1f;
		tween.mFactor = 0f;
		tween.mStarted = false;
		return tween;
	}

	/// <summary>Enables a tween set up by Begin; with no duration it applies the end at once and stays disabled.</summary>
	protected void StartBegun()
	{
		if (duration > 0f)
		{
			enabled = true;
			return;
		}
		mFactor = 1f;
		Sample(1f, true);
		enabled = false;
	}
}

/// <summary>Moves its object's local position (or world position with worldSpace).</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 pos = from * (1f - factor) + to * factor;
		if (worldSpace) transform.position = pos;
		else transform.localPosition = pos;
	}
}

/// <summary>Scales its object's local scale.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}

	/// <summary>Scales go from its present scale to `scale` over duration.</summary>
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.StartBegun();
		return tween;
	}
}
