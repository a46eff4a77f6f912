using System;
using UnityEngine;

/// <summary>
/// Tweens started from code.
/// </summary>
public class MyTween
{
    /// <summary>
    /// Moves the object to the position (world or local) and runs onFinished when it is there.
    /// </summary>
    // SKELETON
    public static void Position(GameObject target, Vector3 position, bool worldSpace, int frames, object ease, Action onFinished)
    {
    }
}
