using System;
using UnityEngine;

/// <summary>
/// Tweens started from code.
/// </summary>
public class MyTween
{
    /// <summary>
    /// Moves the object to the position (world or local) over the given number of frames (of 1/30
    /// s) and runs onFinished when it is there. ease is the tween's method, or null for linear.
    /// </summary>
    public static void Position(GameObject target, Vector3 position, bool worldSpace, int frames, object ease, Action onFinished)
    {
        TweenPosition tween = TweenPosition.Begin(target, frames / 30f, position, worldSpace);
        tween.method = ease is UITweener.Method ? (UITweener.Method)ease : UITweener.Method.Linear;
        tween.SetOnFinished(() => onFinished());
    }
}
