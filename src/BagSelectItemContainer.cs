using System;
using UnityEngine;

/// <summary>
/// The bag editor (prefab Main/BagSelectItemContainer), opened over the home screen: the items
/// chosen for the active bag. OnDone runs when the selection is finished.
/// </summary>
public class BagSelectItemContainer : MonoBehaviour
{
    public static BagSelectItemContainer instance;

    public GameObject Container;
    public GameObject Grid;

    [HideInInspector] public Action OnDone;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Fills the grid with the player's items; cb runs once it is drawn.
    /// </summary>
    // SKELETON
    public void Render(Action cb)
    {
    }

    /// <summary>
    /// Puts the item of the tapped icon in the bag.
    /// </summary>
    // SKELETON
    public void Select(GameObject icon)
    {
    }

    /// <summary>
    /// The editor is made anew each time it opens, so closing it removes it.
    /// </summary>
    public void Hide()
    {
        Destroy(gameObject);
    }
}
