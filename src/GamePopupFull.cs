using System;
using UnityEngine;

/// <summary>
/// A full-screen popup (prefab Main/GamePopupFull) with a title bar, showing the details of an
/// event; onClose runs when it is closed.
/// </summary>
public class GamePopupFull : MonoBehaviour
{
    public GameObject Container;
    public GameObject TitleBar;

    // SKELETON
    public void Show(GlobalEnum.GamePopupFullState state, Action onClose)
    {
    }
}
