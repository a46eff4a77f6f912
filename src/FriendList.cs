using UnityEngine;

/// <summary>
/// The friend list page of the friend screen; Changed marks it to be drawn again.
/// </summary>
public class FriendList : MonoBehaviour
{
    [HideInInspector] public bool Changed;

    // SKELETON
    public void Render()
    {
    }
}
