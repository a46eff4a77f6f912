// Stand-in for the NGUI UI library: frame animations (UISpriteAnimation over sprite names of the
// object's UISprite, UI2DSpriteAnimation over Sprites of its UI2DSprite). They play from the start,
// stepping framesPerSecond on simulated time; a non-looping one stops on its last frame.
using System;
using System.Collections.Generic;
using UnityEngine;

// The frame clock the two animations share.
struct FrameClock
{
    public int frame;
    public float elapsed;

    // Moves on by dt; answers true when a non-looping animation has just passed its last frame.
    public bool Advance(float dt, int fps, int count, bool loop)
    {
        if (fps <= 0 || count == 0) return false;
        elapsed += dt;
        float perFrame = 1f / fps;
        while (elapsed >= perFrame - 1e-5f)
        {
            elapsed -= perFrame;
            if (frame + 1 < count) frame++;
            else if (loop) frame = 0;
            else return true;
        }
        return false;
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    // The sprite names shown in turn (in NGUI, the atlas's names under a prefix).
    public List<string> frames = new List<string>();
    public int framesPerSecond = 30;
    public bool loop = true;
    public bool ignoreTimeScale = true;

    FrameClock mClock;
    bool mPlaying = true;

    public bool isPlaying { get { return mPlaying; } }

    public int frameIndex { get { return mClock.frame; } }

    public void Play()
    {
        if (!loop && frames.Count > 0 && mClock.frame >= frames.Count - 1) ResetToBeginning();
        mPlaying = true;
    }

    public void Pause() { mPlaying = false; }

    public void ResetToBeginning()
    {
        mClock = new FrameClock();
        Show();
    }

    void Show()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && mClock.frame < frames.Count) sprite.spriteName = frames[mClock.frame];
    }

    void Update()
    {
        if (!mPlaying || frames.Count == 0) return;
        if (mClock.Advance(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime, framesPerSecond, frames.Count, loop)) mPlaying = false;
        Show();
    }
}

public class UI2DSpriteAnimation : MonoBehaviour
{
    public Sprite[] frames;
    public bool loop = true;
    public bool ignoreTimeScale = true;

    // Run when a non-looping animation has shown its last frame.
    public Action OnAnimationComplete;

    int mFps = 30;
    FrameClock mClock;
    bool mPlaying = true;

    public int framesPerSecond { get { return mFps; } set { mFps = value; } }

    public bool isPlaying { get { return mPlaying; } }

    public int frameIndex { get { return mClock.frame; } }

    int count { get { return frames != null ? frames.Length : 0; } }

    public void Play()
    {
        if (!loop && count > 0 && mClock.frame >= count - 1) ResetToBeginning();
        mPlaying = true;
    }

    public void Pause() { mPlaying = false; }

    public void ResetToBeginning()
    {
        mClock = new FrameClock();
        Show();
    }

    void Show()
    {
        UI2DSprite sprite = GetComponent<UI2DSprite>();
        if (sprite != null && mClock.frame < count) sprite.sprite2D = frames[mClock.frame];
    }

    void Update()
    {
        if (!mPlaying || count == 0) return;
        bool done = mClock.Advance(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime, mFps, count, loop);
        Show();
        if (!done) return;
        mPlaying = false;
        if (OnAnimationComplete != null) OnAnimationComplete();
    }
}
