using UnityEngine;

/// <summary>
/// The page of the friend screen where the friends to send a gift to are chosen.
/// </summary>
public class SendGiftSelectFriend : MonoBehaviour
{
}
