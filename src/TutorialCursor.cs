using System;
using UnityEngine;

/// <summary>
/// The tutorial's pointing hand (prefab TutorialCursor): shown at a position, it waits for the
/// player's tap there.
/// </summary>
public class TutorialCursor : MonoBehaviour
{
    public void Show(Vector3 position)
    {
        Show(position, Quaternion.identity);
    }

    public void Show(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
        Utils.Show(gameObject);
    }

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    /// <summary>
    /// What the tap on the cursor does.
    /// </summary>
    // SKELETON
    public void SetOnClick(Action onClick)
    {
    }
}
