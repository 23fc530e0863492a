// Stand-in for NGUI's tweens (UITweener, TweenScale, TweenPosition, TweenRotation, TweenAlpha): no animation, a played tween jumps to its end state.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool mForward = true;

	// applies the state at factor 0 (from) .. 1 (to)
	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
		OnUpdate(forward ? 1f : 0f, false);
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void ResetToBeginning() { OnUpdate(mForward ? 0f : 1f, false); }

	// an enabled tween ends on its next frame (Loop and PingPong never end)
	protected void Update()
	{
		OnUpdate(mForward ? 1f : 0f, style == Style.Once);
		if (style != Style.Once) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// the widget's or panel's alpha
	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from * (1f - factor) + to * factor;
	}
}
