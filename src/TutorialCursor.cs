using System;
using UnityEngine;

/// <summary>
/// The tutorial's pointing hand (prefab TutorialCursor): shown at a position, it waits for the
/// player's tap there.
/// </summary>
public class TutorialCursor : MonoBehaviour
{
    Action onClick;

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
    /// What the next tap on the cursor does; a tap runs it once and hides the cursor.
    /// </summary>
    public void SetOnClick(Action onClick)
    {
        this.onClick = onClick;
    }

    void OnClick()
    {
        Action action = onClick;
        onClick = null;
        Hide();
        if (action != null)
            action();
    }
}
