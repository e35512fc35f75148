// Stand-in for the NGUI UI library: a small working replacement written from this game's calls.
// Tweens run over game time in Update, then disable themselves and run onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;

	// Restarts the tween on go (re-using one already there); listeners are added after Begin.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}

	protected void Update()
	{
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
		Sample(mFactor);
		if (mFactor < 1f) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tp = Begin<TweenPosition>(go, duration);
		tp.from = go.transform.localPosition;
		tp.to = pos;
		return tp;
	}

	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

// Fades the widget on its GameObject, or else its panel.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha ta = Begin<TweenAlpha>(go, duration);
		ta.from = ta.alpha;
		ta.to = alpha;
		return ta;
	}

	float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			else
			{
				UIPanel p = GetComponent<UIPanel>();
				if (p != null) p.alpha = value;
			}
		}
	}

	protected override void Sample(float factor)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}
}
