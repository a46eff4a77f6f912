using UnityEngine;
using SimpleJSON;

/// <summary>
/// One Facebook friend in the invite list (prefab Main/Friend/FriendInviteMini).
/// </summary>
public class FriendInviteMini : MonoBehaviour
{
    /// <summary>
    /// The friend's data and the row's key.
    /// </summary>
    // SKELETON
    public void Render(JSONClass friend, int key)
    {
    }
}
