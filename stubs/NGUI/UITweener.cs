// Stand-in for the NGUI UI library: tweens (UITweener, TweenAlpha, TweenPosition, TweenScale). A tween
// runs in Update on the engine's simulated time: its factor goes from 0 to 1 over 'duration' seconds
// after 'delay', eased by 'method', and sets its target value; a Once tween that reaches the end it is
// playing toward disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    // The tween whose onFinished is running.
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    // Frames of 1/30 s add up to a duration only within float rounding.
    const float Epsilon = 1e-4f;

    float mFactor;
    bool mForward = true;
    float mDelayLeft;
    bool mStarted;

    // Where the tween is, 0 (from) to 1 (to), before easing.
    public float tweenFactor { get { return mFactor; } }

    // Sets the target to the value at this (eased) point from 'from' to 'to'.
    protected abstract void OnUpdate(float factor);

    public void Sample(float factor)
    {
        OnUpdate(Ease(Mathf.Clamp01(factor)));
    }

    float Ease(float t)
    {
        switch (method)
        {
            case Method.EaseIn: return t * t;
            case Method.EaseOut: return 1f - (1f - t) * (1f - t);
            case Method.EaseInOut: return t * t * (3f - 2f * t);
            default: return t;
        }
    }

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= dt;
            if (mDelayLeft > 0f) return;
            dt = -mDelayLeft;
            mDelayLeft = 0f;
        }
        float step = duration > 0f ? dt / duration : 1f;
        mFactor += mForward ? step : -step;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mForward = false; }
            else if (mFactor < 0f) { mFactor = -mFactor; mForward = true; }
            mFactor = Mathf.Clamp01(mFactor);
        }
        else if (mForward ? mFactor >= 1f - Epsilon : mFactor <= Epsilon)
        {
            mFactor = mForward ? 1f : 0f;
            Sample(mFactor);
            Finish();
            return;
        }
        Sample(mFactor);
    }

    // Disables the tween, then runs onFinished (which may start it again).
    void Finish()
    {
        enabled = false;
        UITweener previous = current;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = previous; }
    }

    // Plays toward 'to' (forward) or back toward 'from' from where the tween is. A Once tween that
    // already sits at that end takes its value and stays stopped, without finishing again.
    public void Play(bool forward)
    {
        mForward = forward;
        if (style == Style.Once && (forward ? mFactor >= 1f - Epsilon : mFactor <= Epsilon))
        {
            Sample(mFactor);
            enabled = false;
            return;
        }
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    // Back to the start of the current direction ('from' going forward, 'to' in reverse), with the
    // delay to wait again.
    public void ResetToBeginning()
    {
        mFactor = mForward ? 0f : 1f;
        mStarted = false;
        Sample(mFactor);
    }

    // onFinished then holds only this callback.
    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }

    public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }

    // The object's tween of this kind (added if it has none), set to play once from the start over
    // the duration, with no delay, linear, and no finish handlers. The caller then sets from and to.
    // A duration of 0 takes the end value at once; onFinished then runs at the next frame, so a
    // handler set right after Begin still runs.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.style = Style.Once;
        tween.method = Method.Linear;
        tween.delay = 0f;
        tween.duration = duration;
        tween.mStarted = false;
        tween.mForward = true;
        tween.mFactor = 0f;
        tween.onFinished.Clear();
        tween.enabled = true;
        return tween;
    }

    // Called by Begin once from and to are set: a duration of 0 takes the end value at once.
    protected static void Launch(UITweener tween, float duration)
    {
        tween.Sample(duration <= 0f ? 1f : 0f);
    }
}

// Fades the alpha of the object's widget or panel (or the first below it).
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;
    float mAlpha = 1f;

    UIRect rect
    {
        get
        {
            if (mRect == null) mRect = GetComponent<UIRect>();
            if (mRect == null) mRect = GetComponentInChildren<UIRect>(true);
            return mRect;
        }
    }

    // The alpha being tweened; an object without a widget keeps it here.
    public float value
    {
        get { return rect != null ? rect.alpha : mAlpha; }
        set
        {
            mAlpha = value;
            if (rect != null) rect.alpha = value;
        }
    }

    protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween.from = tween.value;
        tween.to = alpha;
        Launch(tween, duration);
        return tween;
    }
}

// Moves the object, in its parent's space or (worldSpace) in the world.
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set
        {
            if (worldSpace) transform.position = value;
            else transform.localPosition = value;
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = new Vector3(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor, from.z + (to.z - from.z) * factor);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.worldSpace = worldSpace;
        tween.from = tween.value;
        tween.to = pos;
        Launch(tween, duration);
        return tween;
    }
}

// Scales the object.
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor)
    {
        value = new Vector3(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor, from.z + (to.z - from.z) * factor);
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = tween.value;
        tween.to = scale;
        Launch(tween, duration);
        return tween;
    }
}
