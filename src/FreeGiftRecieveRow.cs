using UnityEngine;

/// <summary>
/// One received free gift in the gift list (prefab Main/Friend/FreeGiftRecieveRow): its sender
/// and what it holds.
/// </summary>
public class FreeGiftRecieveRow : MonoBehaviour
{
    /// <summary>
    /// The list the row belongs to.
    /// </summary>
    [HideInInspector] public RecieveGiftContainer recieveGiftContainer;

    // SKELETON
    public void SetInfo(Friend.Gift gift)
    {
    }
}
