using UnityEngine;
using SimpleJSON;

/// <summary>
/// The offer, after a battle, to send a friend request to the guest who fought along: the guest and
/// the stats of their unit.
/// </summary>
public class GuestAddController : MonoBehaviour
{
    // SKELETON
    public void Show(Friend.Guest guest)
    {
    }

    // SKELETON
    public void SetStat(JSONClass unit)
    {
    }
}
